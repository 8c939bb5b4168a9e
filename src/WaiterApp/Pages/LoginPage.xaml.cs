/*
 * Signs a waiter in under the stored license. It downloads the employee list from the configured
 * server, matches the username and password on the device, then requests a token and persists a
 * session before opening the dashboard. OnAppearing sends the user back to the license route when
 * no license number is saved. The change-setup tap clears both the session keys and the license
 * keys. The static session helpers share one set of "sess_" keys, and SplashPage goes straight to
 * the dashboard whenever LoadSession returns a session.
 */
using System.Linq;
using WaiterApp.Models;
using WaiterApp.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace WaiterApp.Pages;

public partial class LoginPage : ContentPage
{
    public LoginPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Redirect to license page if no license saved
        var licNo = Preferences.Default.Get("licNo", "");
        if (licNo == "")
        {
            _ = Shell.Current.GoToAsync("//LicensePage");
            return;
        }

        var companyName = Preferences.Default.Get("companyName", "");
        var city        = Preferences.Default.Get("city", "");
        // For example, company "Acme" with city "Springfield" shows "Acme, Springfield"; with an
        // empty city it shows "Acme"; with an empty company it shows "License: " followed by the
        // number.
        lblLicNo.Text   = companyName != "" ? $"{companyName}{(city != "" ? ", " + city : "")}"
                                             : $"License: {licNo}";
        entUsername.Focus();
    }

    /// <summary>
    /// Pressing Enter in the password box runs the same sign-in path as the button.
    /// </summary>
    private void OnPasswordCompleted(object sender, System.EventArgs e) =>
        OnSignInClicked(sender, e);

    private async void OnChangeLicenseTapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        var confirm = await DisplayAlert(
            "Change Setup?",
            "This will log you out and clear all saved settings.",
            "Yes, Change", "Cancel");
        if (!confirm) return;
        // Clearing the session stops SplashPage from routing to the dashboard on the next launch.
        // Removing the license keys makes both LoginPage and SplashPage route to the license page.
        ClearSession();
        foreach (var key in new[]
            { "licNo", "serverUrl", "partnerCode", "companyName", "city" })
            Preferences.Default.Remove(key);
        await Shell.Current.GoToAsync("//LicensePage");
    }

    private async void OnSignInClicked(object sender, System.EventArgs e)
    {
        var licNo      = Preferences.Default.Get("licNo", "");
        var serverUrl  = Preferences.Default.Get("serverUrl", "");
        var partnerCode = Preferences.Default.Get("partnerCode", "");

        var username = entUsername.Text?.Trim() ?? "";
        var password = entPassword.Text?.Trim() ?? "";

        // serverUrl is only ever written by the license page, so a missing one means setup must be
        // redone.
        if (licNo == "" || serverUrl == "")
        {
            await Shell.Current.GoToAsync("//LicensePage");
            return;
        }

        if (username == "") { ShowError("Please enter your Username."); return; }
        if (password == "") { ShowError("Please enter your Password."); return; }

        SetBusy(true);
        HideError();

        // The API is first configured with an empty token so that the employee download can run
        // before any JWT exists. It is reconfigured with the token once one is issued.
        try
        {
            // Configure API for this license
            ApiService.Instance.Configure(serverUrl, "");

            // Download employee master
            var employees = await ApiService.Instance
                .GetMasterFileAsync<System.Collections.Generic.List<EmployeeMaster>>(
                    licNo, "employee.json");

            // A null and an empty list are treated alike, as employees not yet uploaded for this
            // license.
            if (employees == null || employees.Count == 0)
            {
                ShowError("Employees not found on server.\nOpen CaldeLio 9 ERP → Waiter App Setup → Upload.");
                return;
            }

            // The username compares without regard to case, but the password must match exactly
            // after the trim above; if usernames repeat, the first matching employee wins.
            var match = employees.FirstOrDefault(emp =>
                string.Equals(emp.Username, username, System.StringComparison.OrdinalIgnoreCase) &&
                emp.Password == password);

            if (match == null)
            {
                ShowError("Incorrect username or password.");
                return;
            }

            var waiterId = match.EmpId;

            // Get JWT and persist server context
            var (jwt, err) = await ApiService.Instance.GetTokenAsync(licNo, partnerCode, waiterId);
            // Failure is detected by an empty token, and err carries the text shown to the user.
            if (jwt == "")
            {
                ShowError($"Auth error: {err}");
                return;
            }

            // RateMode always starts as "SalePrice", the key BatchOption.GetPrice maps straight to
            // its SalePrice field.
            var session = new Session
            {
                LicNo        = licNo,
                WaiterId     = waiterId,
                EmployeeId   = match.EmpId.ToString(),
                EmployeeName = match.Name,
                Username     = username,
                RateMode     = "SalePrice",
                Jwt          = jwt
            };
            SaveSession(session);
            ApiService.Instance.Configure(serverUrl, jwt);

            // Start SignalR + load master cache
            _ = System.Threading.Tasks.Task.Run(() =>
                SignalRService.Instance.StartAsync(ApiService.Instance.HubUrl, jwt));
            // Neither the SignalR start nor the cache load is awaited, so navigation goes ahead at
            // once and their failures never reach the catch below.
            _ = MasterCache.InitAsync(licNo);

            // The false argument turns off the navigation animation.
            await Shell.Current.GoToAsync("//DashboardPage", false);
        }
        catch (System.Exception ex)
        {
            ShowError($"Network error: {ex.Message}");
        }
        finally
        {
            SetBusy(false);
        }
    }

    private void SetBusy(bool busy)
    {
        btnSignIn.IsEnabled    = !busy;
        actIndicator.IsRunning = busy;
        actIndicator.IsVisible = busy;
    }

    private void ShowError(string msg)
    {
        lblError.Text      = msg;
        lblError.IsVisible = true;
    }

    private void HideError() => lblError.IsVisible = false;

    // ── Static session helpers ──

    public static void SaveSession(Session s)
    {
        // These keys must match the ones read in LoadSession and removed in ClearSession; a new
        // session field needs all three updated.
        Preferences.Default.Set("sess_licNo",      s.LicNo);
        Preferences.Default.Set("sess_waiterId",   s.WaiterId);
        Preferences.Default.Set("sess_empId",      s.EmployeeId);
        Preferences.Default.Set("sess_empName",    s.EmployeeName);
        Preferences.Default.Set("sess_username",   s.Username);
        Preferences.Default.Set("sess_rateMode",   s.RateMode);
        Preferences.Default.Set("sess_jwt",        s.Jwt);
    }

    public static Session LoadSession()
    {
        var licNo = Preferences.Default.Get("sess_licNo", "");
        // Only sess_licNo decides whether a session exists; the other fields fall back to
        // defaults, so a stored session with an empty Jwt still loads.
        if (licNo == "") return null;
        return new Session
        {
            LicNo        = licNo,
            WaiterId     = Preferences.Default.Get("sess_waiterId", 0),
            EmployeeId   = Preferences.Default.Get("sess_empId", ""),
            EmployeeName = Preferences.Default.Get("sess_empName", ""),
            Username     = Preferences.Default.Get("sess_username", ""),
            RateMode     = Preferences.Default.Get("sess_rateMode", "SalePrice"),
            Jwt          = Preferences.Default.Get("sess_jwt", "")
        };
    }

    public static void ClearSession()
    {
        // Only session keys are removed here; the license settings stay, so the app returns to the
        // login page rather than the license page.
        foreach (var key in new[]
        {
            "sess_licNo", "sess_waiterId", "sess_empId",
            "sess_empName", "sess_username", "sess_rateMode", "sess_jwt"
        })
            Preferences.Default.Remove(key);
    }
}
