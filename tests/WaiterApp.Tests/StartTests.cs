/*
 * Each test drives the app through Rig's single shared host. Rig.StartAt first clears the
 * preferences and restarts from the splash, then the test types and taps controls by name and
 * waits for text on the printed screen. Tests run one at a time because they share that host and
 * the device preferences.
 */
using WaiterApp.Pages;
using WaiterApp.Services;

namespace WaiterApp.Tests;

// Routing from the splash, the licence, sign-in and change setup.
public class StartTests
{
    [Fact]
    public void Splash_routes_by_what_the_device_holds()
    {
        Rig.StartAt("LicensePage", licence: false);
        Rig.StartAt("LoginPage");
        Rig.SignIn();
        // SignIn leaves a saved session, so a restart from the splash skips the login page and
        // lands on the dashboard.
        Rig.Host.Loop.Invoke(() => Shell.Current.GoToAsync("//SplashPage"));
        Rig.Until("SplashPage");
        Rig.Until("─ DashboardPage");
    }

    [Fact]
    public void Licence_check_refuses_without_the_vendor_service()
    {
        Rig.StartAt("LicensePage", licence: false);
        Rig.Run("tap btnContinue");
        Rig.Until("Please enter the License No.");
        Rig.Run("type entLicNo 1001", "tap btnContinue");
        Rig.Until("Network error");
        // The failed check must leave no server address stored.
        Assert.Equal("", Preferences.Default.Get("serverUrl", ""));
    }

    [Fact]
    public void Sign_in_shows_each_error_then_opens_the_dashboard()
    {
        Assert.Contains("Hotel Sagar, Pune", Rig.StartAt("LoginPage"));
        Rig.Run("type entUsername", "type entPassword", "tap btnSignIn");
        Rig.Until("Please enter your Username.");
        // Once the username is filled, only the password is missing, so the second message
        // appears.
        Rig.Run("type entUsername RAVI", "tap btnSignIn");
        Rig.Until("Please enter your Password.");
        Rig.Run("type entPassword 9999", "tap entPassword");
        Rig.Until("Incorrect username or password.");

        var screen = Rig.SignIn();
        Assert.Contains("Ravi Kumar", screen);
        Assert.Equal(7, LoginPage.LoadSession()!.WaiterId);
        // The hub connection may come up after the dashboard shows, so it is polled for up to ten
        // seconds.
        Assert.True(SpinWait.SpinUntil(() => SignalRService.Instance.IsConnected, 10000));

        // The rig serves licence 2002 as a masters folder with no employee.json.
        Rig.StartAt("LoginPage", licNo: "2002");
        Rig.Run("type entUsername ravi", "type entPassword 1234", "tap btnSignIn");
        Rig.Until("Employees not found on server.");
    }

    [Fact]
    public void Change_setup_clears_only_when_confirmed()
    {
        Rig.StartAt("LoginPage");
        // Cancel dismisses the confirmation, so the stored licence must survive.
        Rig.Run("tap lblChangeSetup", "Cancel");
        Assert.Equal("1001", Preferences.Default.Get("licNo", ""));
        Rig.Run("tap lblChangeSetup", "Yes, Change");
        Rig.Until("─ LicensePage");
        Assert.False(Preferences.Default.ContainsKey("serverUrl"));
    }
}
