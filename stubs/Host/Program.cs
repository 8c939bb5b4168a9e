// The host stand-in's start: the device's preferences file ($WAITER_DEVICE, else
// device/preferences.json), then one command a line from standard input (README: "Try it").
using WaiterHost;

var prefs = Environment.GetEnvironmentVariable("WAITER_DEVICE") is { Length: > 0 } path
    ? path : Path.Combine("device", "preferences.json");
var host = Host.Start(prefs);
host.Settle();
string? line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    try { host.Run(line); }
    catch (Exception ex) { Console.WriteLine($"! {ex.GetBaseException().Message}"); }
}
host.Settle();
