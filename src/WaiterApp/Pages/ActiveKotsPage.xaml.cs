/*
 * Lists every open KOT across tables and rooms, rereading it from the server when the page appears
 * and whenever the hub reports a new order, a ready KOT or a settled bill. Handlers are attached
 * in OnAppearing and removed in OnDisappearing, so a hidden page does no reloads; tapping a KOT
 * goes through KotListPage.OpenKot.
 */
using WaiterApp.Services;

namespace WaiterApp.Pages;

/// <summary>Every open KOT; refreshed when a KOT is placed, ready or settled.</summary>
public partial class ActiveKotsPage : ContentPage
{
    public ActiveKotsPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        SignalRService.Instance.NewOrder += OnKotChanged;
        SignalRService.Instance.KotReady += OnKotReady;
        SignalRService.Instance.BillSettled += OnKotChanged;
        await LoadAsync();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        SignalRService.Instance.NewOrder -= OnKotChanged;
        SignalRService.Instance.KotReady -= OnKotReady;
        SignalRService.Instance.BillSettled -= OnKotChanged;
    }

    /// <summary>
    /// The reload is posted to the main thread because it sets ItemsSource; kotId is not used since
    /// the whole list is reread.
    /// </summary>
    void OnKotChanged(int kotId) => MainThread.BeginInvokeOnMainThread(async () => await LoadAsync());
    void OnKotReady(int kotId, string location) => OnKotChanged(kotId);

    async Task LoadAsync()
    {
        // A failed fetch is swallowed, so the previous list stays on screen.
        try { cvKots.ItemsSource = await ApiService.Instance.GetKotsAsync(null, false); }
        catch (Exception) { }
    }

    void OnKotSelected(object sender, SelectionChangedEventArgs e) => KotListPage.OpenKot(cvKots, e);
}
