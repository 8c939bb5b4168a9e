/*
 * Checks a typed license number against a remote lookup and, on success, stores the server and
 * company settings in Preferences and moves to the login route. The Continue button and the
 * entry's Completed event both run the same async verify method. That method reads the first
 * element of a JSON array reply and rejects it unless its software name, category and status all
 * match. Busy state disables the button while the check runs and is cleared in finally on every
 * path, early returns included.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using WaiterApp.Services;

namespace WaiterApp.Pages;

public partial class LicensePage : ContentPage
{
    private const string ServerUrl = "http://203.0.113.10:5026";
    private const string VerifyUrl = "https://licensing.example/crm/json.php?fetch=scratchcardinfo&scratchcardno=";

    /// <summary>
    /// One static HttpClient is shared by every instance of the page; the 12-second timeout turns a
    /// hung lookup into an exception that the catch below shows as a network error.
    /// </summary>
    private static readonly HttpClient _http = new()
        { Timeout = TimeSpan.FromSeconds(12) };
    private static readonly JsonSerializerOptions _json =
        new(JsonSerializerDefaults.Web);

    public LicensePage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // fill in cached license number if known
        entLicNo.Text = Preferences.Default.Get("licNo", "");
        entLicNo.Focus();
    }

    private void OnContinueClicked(object sender, EventArgs e) => VerifyAndContinue();
    private void OnEntryCompleted(object sender, EventArgs e)   => VerifyAndContinue();

    /// <summary>
    /// async void because it is the target of event handlers; exceptions inside the try are shown
    /// in the error label instead of propagating.
    /// </summary>
    private async void VerifyAndContinue()
    {
        var licNo = entLicNo.Text?.Trim() ?? "";
        if (licNo == "")
        {
            ShowError("Please enter the License No.");
            return;
        }

        SetBusy(true);
        HideError();

        try
        {
            // ── Verify license ──
            var json  = await _http.GetStringAsync(VerifyUrl + Uri.EscapeDataString(licNo));
            // A reply that is not a JSON array, or an empty array, leaves rec null and is reported
            // as license not found; malformed JSON throws and lands in the catch.
            var arr   = JsonNode.Parse(json) as JsonArray;
            var rec   = arr != null && arr.Count > 0 ? arr[0] : null;

            if (rec == null)
            {
                ShowError("License not found. Check the License No.");
                return;
            }

            var software      = rec["software"]?.GetValue<string>()      ?? "";
            // A missing category becomes 0 and then fails the check against 88 below.
            var softcategory  = rec["softcategory"]?.GetValue<int?>()    ?? 0;
            var status        = rec["status"]?.GetValue<string>()        ?? "";
            // ToString rather than GetValue<string>, so a partner code sent as either a JSON
            // number or a string is accepted.
            var partnerCode   = rec["partnercode"]?.ToString()           ?? "";
            var companyName   = rec["companyname"]?.GetValue<string>()   ?? "";
            var city          = rec["city"]?.GetValue<string>()          ?? "";

            if (!software.Equals("Waiter App", StringComparison.OrdinalIgnoreCase))
            {
                ShowError("This license is not for the Waiter App.");
                return;
            }
            if (softcategory != 88)
            {
                ShowError("Invalid license category.");
                return;
            }
            if (!status.Equals("done", StringComparison.OrdinalIgnoreCase))
            {
                ShowError($"License is not active (status: {status}).");
                return;
            }

            // ── Save config ──
            Preferences.Default.Set("serverUrl",   ServerUrl);
            // These keys are written only after all three checks pass; LoginPage and SplashPage
            // treat a non-empty licNo as proof that setup is done.
            Preferences.Default.Set("licNo",       licNo);
            Preferences.Default.Set("partnerCode", partnerCode);
            Preferences.Default.Set("companyName", companyName);
            Preferences.Default.Set("city",        city);

            await Shell.Current.GoToAsync("//LoginPage");
        }
        catch (Exception ex)
        {
            ShowError($"Network error: {ex.Message}");
        }
        finally
        {
            // finally also runs after the early returns inside the try, so every rejection
            // re-enables the button.
            SetBusy(false);
        }
    }

    private void SetBusy(bool busy)
    {
        btnContinue.IsEnabled = !busy;
        actIndicator.IsRunning = busy;
        actIndicator.IsVisible = busy;
    }

    private void ShowError(string msg)
    {
        lblError.Text      = msg;
        lblError.IsVisible = true;
    }

    private void HideError() => lblError.IsVisible = false;
}
