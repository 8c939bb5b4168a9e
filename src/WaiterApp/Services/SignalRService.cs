using System.Net.WebSockets;
using Microsoft.AspNetCore.SignalR.Client;

namespace WaiterApp.Services;

// ---------------------------------------------------------------
//  SignalRService  —  singleton
//  Call StartAsync(token) once after login.
//  Call StopAsync() on logout to close the connection.
// ---------------------------------------------------------------
public class SignalRService
{
    // -- Singleton ---------------------------------------------
    public static SignalRService Instance { get; } = new();
    private SignalRService() { }

    // -- State -------------------------------------------------
    private HubConnection? _hub;
    private bool _connected;
    public bool IsConnected => _connected;

    // -- Events (subscribers in ViewModels / Pages) ------------
    //  All events fire on the SignalR background thread.
    //  UI updates must be marshalled to MainThread.

    /// <summary>A new KOT was placed.</summary>
    public event Action<int>? NewOrder;

    /// <summary>A single item became Ready.</summary>
    public event Action<int, int>? ItemReady;

    /// <summary>All items for a KOT became Ready.</summary>
    public event Action<int, string>? KotReady;

    /// <summary>Table / room became Available or Occupied.</summary>
    public event Action<int, string, bool>? TableStateChanged;

    /// <summary>Bill was settled — table available.</summary>
    public event Action<int>? BillSettled;

    /// <summary>Generic item status change (Preparing, Cancelled, etc).</summary>
    public event Action<int, int, string>? ItemStatusChanged;

    /// <summary>Hub reconnected — loaders should refresh.</summary>
    public event Func<Task>? Reconnected;

    // -- Dot colour --------------------------------------------
    public Microsoft.Maui.Graphics.Color StatusDotColor =>
        _connected
            ? Microsoft.Maui.Graphics.Color.FromArgb("#0F6E56")   // teal = live
            : Microsoft.Maui.Graphics.Color.FromArgb("#E24B4A");  // red  = offline

    // -- EnsureStarted — only starts if not already connected -----
    //  Use this instead of StartAsync when restoring session on
    //  app resume — avoids stopping and restarting a healthy connection
    public async Task EnsureStartedAsync(string hubUrl, string jwt)
    {
        // Connecting and Reconnecting count as alive too, so a resume during a retry does not tear
        // down the connection.
        if (_hub != null &&
            (_hub.State == HubConnectionState.Connected ||
             _hub.State == HubConnectionState.Connecting ||
             _hub.State == HubConnectionState.Reconnecting))
            return; // already alive, do nothing

        await StartAsync(hubUrl, jwt);
    }

    // -- Start -------------------------------------------------
    public async Task StartAsync(string hubUrl, string jwt)
    {
        // Disposes any previous hub first, so handlers from an old connection cannot raise events
        // twice.
        await StopAsync();

        _hub = new HubConnectionBuilder()
            .WithUrl(hubUrl, opts =>
            {
                // The same token is returned on every connect and reconnect. An expired token is
                // not renewed here.
                opts.AccessTokenProvider = () => Task.FromResult<string?>(jwt);
            })
            .WithAutomaticReconnect([
                TimeSpan.Zero,
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(15),
                TimeSpan.FromSeconds(30),
                TimeSpan.FromSeconds(60)
            ])
            .Build();

        // -- Server → App handlers ------------------------------
        _hub.On<int>("NewOrder",
            kotId => NewOrder?.Invoke(kotId));

        _hub.On<int, int>("ItemReady",
            (kotId, itemId) => ItemReady?.Invoke(kotId, itemId));

        _hub.On<int, string>("KotReady",
            (kotId, location) => KotReady?.Invoke(kotId, location));

        _hub.On<int, string, bool>("TableStateChanged",
            (tableId, status, isRoom) => TableStateChanged?.Invoke(tableId, status, isRoom));

        _hub.On<int>("BillSettled",
            kotId => BillSettled?.Invoke(kotId));

        _hub.On<int, int, string>("ItemStatusChanged",
            (kotId, itemId, status) => ItemStatusChanged?.Invoke(kotId, itemId, status));

        // -- Connection state tracking --------------------------
        _hub.Reconnected += async _ =>
        {
            _connected = true;
            // Only the first subscriber's returned task is awaited when several handlers are
            // attached.
            if (Reconnected != null) await Reconnected();
        };

        _hub.Reconnecting += _ =>
        {
            _connected = false;
            return Task.CompletedTask;
        };

        _hub.Closed += _ =>
        {
            _connected = false;
            return Task.CompletedTask;
        };

        // A failed first connect is not retried automatically, since automatic reconnect only
        // covers drops after a connection succeeds. IsConnected stays false until StartAsync runs
        // again.
        try
        {
            await _hub.StartAsync();
            _connected = true;
        }
        catch (Exception)
        {
            _connected = false;
        }
    }

    // -- Stop --------------------------------------------------
    public async Task StopAsync()
    {
        if (_hub == null) return;
        // Errors from stop or dispose are ignored, so the state below is always reset.
        try
        {
            await _hub.StopAsync();
            await _hub.DisposeAsync();
        }
        catch { }
        finally
        {
            _hub = null;
            _connected = false;
        }
    }
}
