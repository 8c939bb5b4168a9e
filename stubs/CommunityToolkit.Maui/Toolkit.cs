// Stand-in for CommunityToolkit.Maui (not served here): only the members WaiterApp calls.
// A toast is written to standard output, the host stand-in's screen.
namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast
    {
        public string Text { get; private init; } = "";

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
            => new() { Text = message };

        public Task Show(CancellationToken token = default)
        {
            Console.WriteLine($"[toast] {Text}");
            return Task.CompletedTask;
        }
    }
}
