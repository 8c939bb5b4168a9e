// Stand-in for the Android device under WaiterApp: one main thread with its dispatcher, and the
// Essentials that the app calls (Preferences in a JSON file, Connectivity switched by `net on|off`,
// Vibration printed). Off-platform, Essentials throws for these, so they go in by reflection.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace WaiterHost;

/// <summary>The main thread: one thread runs the queued work in order.</summary>
public sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;
    int _busy;
    long _lastWork = Environment.TickCount64;

    public MainLoop()
    {
        _thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception ex) { Console.WriteLine($"[crash] {ex}"); }
                finally { Interlocked.Decrement(ref _busy); _lastWork = Environment.TickCount64; }
            }
        }) { IsBackground = true, Name = "main" };
        _thread.Start();
    }

    public bool IsMainThread => Thread.CurrentThread == _thread;

    /// <summary>No work queued or running for the given time.</summary>
    public bool IsIdle(int ms) => Volatile.Read(ref _busy) == 0 && Environment.TickCount64 - _lastWork >= ms;

    public void Post(Action work)
    {
        Interlocked.Increment(ref _busy);
        _queue.Add(work);
    }

    public T Invoke<T>(Func<T> work)
    {
        if (IsMainThread) return work();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(() => { try { done.SetResult(work()); } catch (Exception ex) { done.SetException(ex); } });
        return done.Task.GetAwaiter().GetResult();
    }

    public override void Post(SendOrPostCallback d, object? state) => Post(() => d(state));
    public override void Send(SendOrPostCallback d, object? state) => Invoke(() => { d(state); return 0; });
    public override SynchronizationContext CreateCopy() => this;

    // IDispatcher / IDispatcherProvider
    public bool IsDispatchRequired => !IsMainThread;
    public bool Dispatch(Action action) { Post(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Post(action));
        return true;
    }
    public IDispatcherTimer CreateTimer() => new LoopTimer(this);
    public IDispatcher? GetForCurrentThread() => this;

    sealed class LoopTimer(MainLoop loop) : IDispatcherTimer
    {
        Timer? _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;
        public void Start() => _timer ??= new Timer(_ => loop.Post(() =>
        {
            if (!IsRunning) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        public void Stop() { _timer?.Dispose(); _timer = null; }
    }
}

/// <summary>Preferences kept as strings in a JSON file.</summary>
public sealed class FilePreferences(string path) : IPreferences
{
    readonly Dictionary<string, string> _values = File.Exists(path)
        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))!
            .ToDictionary(p => p.Key, p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()! : p.Value.GetRawText())
        : new();

    /// <summary>
    /// sharedName is ignored by every method here, so all names share one store, unlike MAUI
    /// Preferences, which keeps a separate store per shared name.
    /// </summary>
    public bool ContainsKey(string key, string? sharedName = null) { lock (_values) return _values.ContainsKey(key); }
    public void Remove(string key, string? sharedName = null) { lock (_values) { _values.Remove(key); Save(); } }
    public void Clear(string? sharedName = null) { lock (_values) { _values.Clear(); Save(); } }

    public void Set<T>(string key, T value, string? sharedName = null)
    {
        lock (_values)
        {
            _values[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "";
            Save();
        }
    }

    public T Get<T>(string key, T defaultValue, string? sharedName = null)
    {
        lock (_values)
            return _values.TryGetValue(key, out var s)
                ? (T)Convert.ChangeType(s, typeof(T), System.Globalization.CultureInfo.InvariantCulture)
                : defaultValue;
    }

    void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
        File.WriteAllText(path, JsonSerializer.Serialize(_values, new JsonSerializerOptions { WriteIndented = true }));
    }
}

/// <summary>Internet or none; `net on|off` switches it and raises ConnectivityChanged.</summary>
public sealed class SwitchedConnectivity : IConnectivity
{
    public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
    /// <summary>
    /// Any connection is reported as WiFi here, while MAUI reports the device's real connection
    /// profiles.
    /// </summary>
    public IEnumerable<ConnectionProfile> ConnectionProfiles =>
        NetworkAccess == NetworkAccess.Internet ? [ConnectionProfile.WiFi] : [];
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

    public void Set(bool on)
    {
        NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;
        ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    }
}

public sealed class PrintedVibration : IVibration
{
    /// <summary>
    /// Always true here, while MAUI reports whether the device can vibrate.
    /// </summary>
    public bool IsSupported => true;
    public void Vibrate() => Vibrate(TimeSpan.FromMilliseconds(500));
    public void Vibrate(TimeSpan duration) => Console.WriteLine($"[vibrate {duration.TotalMilliseconds:0} ms]");
    /// <summary>
    /// Does nothing here; in MAUI it stops a running vibration.
    /// </summary>
    public void Cancel() { }
}

public static class Essentials
{
    /// <summary>Puts the stand-ins in through Essentials' internal setters.</summary>
    public static void Install(MainLoop loop, IPreferences prefs, IConnectivity net, IVibration vibration)
    {
        DispatcherProvider.SetCurrent(loop);
        Call(typeof(Preferences), "SetDefault", prefs);
        Call(typeof(Connectivity), "SetCurrent", net);
        Call(typeof(Microsoft.Maui.Devices.Vibration), "SetDefault", vibration);
        Call(typeof(Microsoft.Maui.ApplicationModel.MainThread), "SetCustomImplementation",
            new Func<bool>(() => loop.IsMainThread), new Action<Action>(loop.Post));
    }

    static void Call(Type type, string name, params object[] args) =>
        (type.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(type.Name, name)).Invoke(null, args);
}
