/*
 * Android launcher activity that hosts the MAUI app, using the splash theme and single-top launch,
 * and handling the listed configuration changes without recreating the activity.
 */
using Android.App;
using Android.Content.PM;

namespace WaiterApp
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    public class MainActivity : MauiAppCompatActivity
    {
    }
}
