using System.Net;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;
using System.Reflection;
using WaiterHost;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WaiterApp.Tests;

/// <summary>
/// The app started once for the run as stubs/Host starts it, on a device whose preferences already
/// hold an activation, beside stubs/Server (in this process) serving a copy of its sample masters.
/// </summary>
public static class Rig
{
    public static readonly string Dir = Directory.CreateTempSubdirectory("waiter-tests").FullName;
    public static readonly string Masters = Path.Combine(Dir, "masters");
    public static readonly string Url;
    public static readonly Host Host;
    public static readonly HttpClient Http = new();
    static readonly StringWriter Text = new();
    static readonly TextWriter Log = TextWriter.Synchronized(Text);   // the host's screen, toasts and vibrations

    static Rig()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Dir, "data"));
        var sample = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/Server/sample/1001"));
        Directory.CreateDirectory(Path.Combine(Masters, "1001"));
        foreach (var f in Directory.GetFiles(sample)) File.Copy(f, Path.Combine(Masters, "1001", Path.GetFileName(f)));
        Directory.CreateDirectory(Path.Combine(Masters, "2002"));   // a licence with no employee.json

        Url = FreeUrl();
        StartServer(Url);
        for (var i = 0; i < 100; i++)
        {
            try { Http.GetAsync(Url + "/api/master/1001/room.json").Result.EnsureSuccessStatusCode(); break; }
            catch { Thread.Sleep(200); }
        }
        Console.SetOut(Log);
        Host = Host.Start(Path.Combine(Dir, "device.json"), Log);
        Host.Settle();
    }

    public static string FreeUrl()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        return url;
    }

    /// <summary>A stubs/Server in this process, serving the masters.</summary>
    public static void StartServer(string url)
    {
        var server = Assembly.Load("Server").EntryPoint!;
        new Thread(() => server.Invoke(null, [new[] { "--urls", url, "--data", Masters }])) { IsBackground = true }.Start();
    }

    public static string Output { get { lock (Log) return Text.ToString(); } }

    /// <summary>The last dialog printed.</summary>
    public static string Dialog() => Output.Split('\n').Last(l => l.StartsWith("[alert]") || l.StartsWith("[choose]"));

    /// <summary>The number of the row of the current list that holds the text.</summary>
    public static int RowOf(string text) =>
        int.Parse(Show().Split('\n').First(l => l.Contains(text)).Split('.')[0].TrimStart('│', ' '));

    /// <summary>The device as after an activation (or fresh), started again from the splash.</summary>
    public static string StartAt(string page, bool licence = true, string licNo = "1001")
    {
        Preferences.Default.Clear();
        if (licence)
        {
            Preferences.Default.Set("licNo", licNo);
            Preferences.Default.Set("serverUrl", Url);
            Preferences.Default.Set("partnerCode", "P1");
            Preferences.Default.Set("companyName", "Hotel Sagar");
            Preferences.Default.Set("city", "Pune");
        }
        Host.Loop.Invoke(() => Shell.Current.GoToAsync("//SplashPage"));
        Until("SplashPage");
        return Until("─ " + page);
    }

    public static string SignIn(string user = "ravi", string password = "1234")
    {
        StartAt("LoginPage");
        Run($"type entUsername {user}", $"type entPassword {password}", "tap btnSignIn");
        return Until("Room | 101");
    }

    public static void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    public static string Show()
    {
        Host.Run("show");
        return Host.Screen;
    }

    /// <summary>The screen once it shows the text.</summary>
    public static string Until(string text, int seconds = 15)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (!Show().Contains(text) && DateTime.Now < end) Thread.Sleep(200);
        Assert.True(Host.Screen.Contains(text), $"no \"{text}\" in:\n{Host.Screen}");
        return Host.Screen;
    }

    /// <summary>The kitchen's or the cash desk's call, with a token of its own.</summary>
    public static async Task<string> Post(string path)
    {
        var token = await Http.PostAsync(Url + "/api/token",
            JsonContent.Create(new { licNo = "1001", partnerCode = "P1", waiterId = 0 }));
        var req = new HttpRequestMessage(HttpMethod.Post, Url + path);
        req.Headers.Authorization = new("Bearer", (await token.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("token").GetString());
        return await (await Http.SendAsync(req)).Content.ReadAsStringAsync();
    }
}
