/*
 * Dashboard of every cached table and room, each marked Running while it has an open KOT.
 * OnAppearing sends a user with no saved session to login. Otherwise it configures ApiService from
 * the saved server URL and token, draws from cache, starts the hub, loads masters and then reads
 * open KOTs; Configure must come first because HubUrl and the KOT request depend on it. Between
 * loads, TableStateChanged adjusts the running set and Reconnected triggers a full reload. Tapping
 * a tile opens the order, KOT list or bill page for that table.
 */
using WaiterApp.Services;

namespace WaiterApp.Pages;

/// <summary>A table or room on the dashboard, Free or Running.</summary>
public class TableTile
{
    public TableMasterCached Table { get; init; } = new();
    public bool Running { get; init; }
    /// <summary>
    /// Rooms show the word Room where tables show their floor.
    /// </summary>
    public string Place => Table.IsRoom ? "Room" : Table.Floor;
    public string Name => Table.TableNo;
    public string Status => Running ? "Running" : "Free";
    public Color Background => (Color)Application.Current!.Resources[Running ? "RunningBg" : "FreeBg"];
}

public partial class DashboardPage : ContentPage
{
    // Tables and rooms with open KOTs, by (id, isRoom); TableStateChanged updates it between loads.
    readonly HashSet<(int, bool)> _running = new();

    public DashboardPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        var session = LoginPage.LoadSession();
        if (session == null)
        {
            await Shell.Current.GoToAsync("//LoginPage");
            return;
        }
        lblWaiter.Text = session.EmployeeName;
        MasterCache.DataChanged += OnDataChanged;
        SignalRService.Instance.TableStateChanged += OnTableStateChanged;
        SignalRService.Instance.Reconnected += OnReconnected;

        ApiService.Instance.Configure(Preferences.Default.Get("serverUrl", ""), session.Jwt);
        // Draws the cached tiles with the last known states before any network call finishes.
        Redraw();
        await SignalRService.Instance.EnsureStartedAsync(ApiService.Instance.HubUrl, session.Jwt);
        await MasterCache.InitAsync(session.LicNo);
        await LoadAsync();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        MasterCache.DataChanged -= OnDataChanged;
        SignalRService.Instance.TableStateChanged -= OnTableStateChanged;
        SignalRService.Instance.Reconnected -= OnReconnected;
    }

    void OnDataChanged() => MainThread.BeginInvokeOnMainThread(Redraw);

    Task OnReconnected()
    {
        MainThread.BeginInvokeOnMainThread(async () => await LoadAsync());
        return Task.CompletedTask;
    }

    /// <summary>
    /// Only the status "Occupied" marks a tile running; any other status frees it. The key pairs id
    /// with the room flag, so table 3 and room 3 stay apart.
    /// </summary>
    void OnTableStateChanged(int tableId, string status, bool isRoom) => MainThread.BeginInvokeOnMainThread(() =>
    {
        if (status == "Occupied") _running.Add((tableId, isRoom));
        else _running.Remove((tableId, isRoom));
        Redraw();
    });

    // Reads the open KOTs; offline, the last known states stay.
    async Task LoadAsync()
    {
        try
        {
            var kots = await ApiService.Instance.GetKotsAsync(null, false);
            // The set is cleared only after the fetch succeeds, so a failed fetch keeps the
            // previous states.
            _running.Clear();
            foreach (var k in kots) _running.Add((k.TableId, k.IsRoom));
        }
        catch (Exception) { }
        // Runs even after a failed fetch, so the Live/Offline label is refreshed.
        Redraw();
    }

    void Redraw()
    {
        lblHub.Text = SignalRService.Instance.IsConnected ? "● Live" : "● Offline";
        lblHub.TextColor = SignalRService.Instance.StatusDotColor;
        // OrderBy on the room flag puts tables (false) before rooms (true); within each, cached
        // order is kept because OrderBy is stable.
        cvTables.ItemsSource = MasterCache.CachedTables
            .OrderBy(t => t.IsRoom)
            .Select(t => new TableTile { Table = t, Running = _running.Contains((t.TableId, t.IsRoom)) })
            .ToList();
    }

    async void OnTableSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not TableTile tile) return;
        // Clearing the selection lets the same tile be tapped again.
        cvTables.SelectedItem = null;
        var t = tile.Table;
        var action = await DisplayActionSheet($"{(t.IsRoom ? "Room" : "Table")} {t.TableNo}", "Cancel", null,
            "New order", "KOTs", "Bill");
        var route = action switch
        {
            "New order" => "ItemGroupPage",
            "KOTs" => "KotListPage",
            "Bill" => "BillPage",
            _ => null
        };
        // Cancel, or dismissing the sheet, matches no case, so nothing happens.
        if (route == null) return;
        // The three keys match the QueryProperty names on ItemGroupPage, KotListPage and BillPage.
        await Shell.Current.GoToAsync(route, new Dictionary<string, object>
        {
            ["tableId"] = t.TableId, ["tableNo"] = t.TableNo, ["isRoom"] = t.IsRoom
        });
    }

    async void OnActiveKotsClicked(object sender, EventArgs e) => await Shell.Current.GoToAsync("ActiveKotsPage");

    async void OnRefreshClicked(object sender, EventArgs e)
    {
        // Masters are refreshed before the KOTs are reread, so the tiles are drawn from the new
        // table list.
        await MasterCache.RefreshAsync();
        await LoadAsync();
    }

    async void OnLogoutClicked(object sender, EventArgs e)
    {
        // The hub is stopped before the session and its token are cleared.
        await SignalRService.Instance.StopAsync();
        LoginPage.ClearSession();
        await Shell.Current.GoToAsync("//LoginPage");
    }
}
