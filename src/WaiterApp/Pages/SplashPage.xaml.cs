namespace WaiterApp.Pages;

/// <summary>
/// Launch splash.
/// Shows splash.png for 2 s then routes to Dashboard / Login / License.
/// </summary>
public partial class SplashPage : ContentPage
{
    public SplashPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The fixed 2-second pause happens before any routing.
        await Task.Delay(2000);

        // Check for a fully valid session first
        var session = LoginPage.LoadSession();
        // A saved session goes straight to the dashboard without checking the license keys. After
        // that comes the login page if a license exists, and otherwise the license page.
        if (session != null)
        {
            await Shell.Current.GoToAsync("//DashboardPage");
            return;
        }

        // Fall back: if license is configured, go to login; otherwise license page
        var licNo = Microsoft.Maui.Storage.Preferences.Default.Get("licNo", "");
        if (licNo != "")
            await Shell.Current.GoToAsync("//LoginPage");
        else
            await Shell.Current.GoToAsync("//LicensePage");
    }
}
