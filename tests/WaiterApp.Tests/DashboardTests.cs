/*
 * Checks the master cache against the stub server's files, the dashboard's start with and without
 * a server, logout and id keys. Most tests drive the shared signed-in app through Rig's typed
 * commands and read its printed screens. The two offline tests instead start Host.dll as a second
 * process, feed it commands on standard input and read its output until it exits.
 */
using System.Diagnostics;
using WaiterApp.Pages;
using WaiterApp.Services;

namespace WaiterApp.Tests;

// The master cache, the dashboard and logout.
public class DashboardTests
{
    /// <summary>
    /// Reads the group and batch row counts straight from the app's SQLite cache, so a test can see
    /// whether a refresh wrote over them.
    /// </summary>
    static async Task<(int groups, int batches)> Counts()
    {
        var db = new LocalDb();
        await db.InitAsync();
        return ((await db.GetGroupsAsync()).Count, (await db.GetAllBatchesAsync()).Count);
    }

    [Fact]
    public async Task Refresh_shows_changed_tables_and_keeps_rows_of_empty_or_missing_files()
    {
        Assert.Contains("1. Ground | 5 | ", Rig.SignIn());
        Assert.Equal((3, 4), await Counts());
        var dir = Path.Combine(Rig.Masters, "1001");
        var saved = Directory.GetFiles(dir).ToDictionary(f => f, File.ReadAllText);
        try
        {
            // Licence 1001's tables change, its groups file becomes an empty array and its batch
            // file goes away; the app must show the new table yet keep the 3 groups and 4 batches
            // it already cached.
            File.WriteAllText(Path.Combine(dir, "tables.json"), """[{ "tableId": 5, "tableNo": "5A", "floor": "Terrace" }]""");
            File.WriteAllText(Path.Combine(dir, "itemGroup.json"), "[]");
            File.Delete(Path.Combine(dir, "batch.json"));
            Rig.Run("tap btnRefresh");
            Assert.DoesNotContain("Ground", Rig.Until("Terrace | 5A"));
            Assert.Equal((3, 4), await Counts());
        }
        finally
        {
            // Puts the files back and refreshes again, so later tests find Ground | 5 as before.
            foreach (var (f, text) in saved) File.WriteAllText(f, text);
            Rig.Run("tap btnRefresh");
            Rig.Until("Ground | 5");
        }
    }

    /// <summary>stubs/Host started as a user starts it, on the signed-in device pointed at url.</summary>
    static Process StartHost(string url, string? data = null)
    {
        var device = Path.Combine(Rig.Dir, "second.json");
        // The second device is a copy of the signed-in preferences with only the server address
        // swapped.
        File.WriteAllText(device, File.ReadAllText(Path.Combine(Rig.Dir, "device.json")).Replace(Rig.Url, url));
        var hostDll = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "WaiterApp.Tests"), Path.Combine("stubs", "Host")), "Host.dll");
        var start = new ProcessStartInfo("dotnet", hostDll)
            { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["WAITER_DEVICE"] = device;
        // With data set, the host runs under another XDG_DATA_HOME, which the first-start test
        // uses for a start without the cached tables.
        if (data != null) start.Environment["XDG_DATA_HOME"] = data;
        return Process.Start(start)!;
    }

    [Fact]
    public void New_start_without_the_server_shows_the_cached_tables_offline()
    {
        Rig.SignIn();
        var host = StartHost("http://127.0.0.1:9");
        host.StandardInput.Write("wait 6\nshow\nquit\n");
        var screen = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.Contains("● Offline", screen);
        Assert.Contains("4. Room | 101 | Free", screen);
    }

    [Fact]
    public void First_start_without_the_server_loads_the_tables_once_it_answers()
    {
        Rig.SignIn();
        var url = Rig.FreeUrl();
        var host = StartHost(url, Path.Combine(Rig.Dir, "fresh"));
        host.StandardInput.WriteLine("wait 4\nshow");
        var screen = "";
        // Skips to the second DashboardPage header, the one printed by show after wait 4, then
        // gathers that screen's lines up to its closing └─.
        for (var shown = 0; shown < 2; shown += host.StandardOutput.ReadLine()!.Contains("─ DashboardPage") ? 1 : 0) { }
        while (!screen.EndsWith("└─")) screen += host.StandardOutput.ReadLine();
        Assert.DoesNotContain("Room | 101", screen);
        host.StandardInput.WriteLine("tap btnRefresh");
        Thread.Sleep(2000);
        Rig.StartServer(url);
        // Going to the KOT list and back brings a fresh dashboard, whose last print must now hold
        // the room.
        host.StandardInput.Write("wait 3\ntap btnActiveKots\nback\nwait 4\nshow\nquit\n");
        screen = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.Contains("4. Room | 101 | Free", screen[screen.LastIndexOf("─ DashboardPage")..]);
    }

    [Fact]
    public void Logout_stops_the_hub_and_clears_the_session()
    {
        Rig.SignIn();
        // Waiting for ● Live makes sure the hub was connected before logout, so the check after it
        // shows that logout stopped it.
        Rig.Until("● Live");
        Rig.Run("tap btnLogout");
        Rig.Until("─ LoginPage");
        Assert.False(SignalRService.Instance.IsConnected);
        Assert.Null(LoginPage.LoadSession());
    }

    [Theory]
    [InlineData("12.0", "12")]
    [InlineData("12.7", "12")]
    [InlineData(" T5 ", "T5")]
    [InlineData(" ", " ")]
    public void NId_makes_one_key_of_an_id(string id, string key) => Assert.Equal(key, MasterCache.NId(id));
}
