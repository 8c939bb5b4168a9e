/*
 * Shows one KOT's items and keeps their statuses current from hub events while the page is
 * visible. The KOT is fetched once when the page appears; ItemStatusChanged and ItemReady then
 * update the stored items in place and the list is rebound.
 */
using WaiterApp.Services;

namespace WaiterApp.Pages;

[QueryProperty(nameof(KotId), "kotId")]
public partial class KotDetailPage : ContentPage
{
    public int KotId { get; set; }
    List<KotItem> _items = new();

    public KotDetailPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        SignalRService.Instance.ItemStatusChanged += OnItemStatusChanged;
        SignalRService.Instance.ItemReady += OnItemReady;
        try
        {
            var kot = await ApiService.Instance.GetKotAsync(KotId);
            lblTitle.Text = kot == null ? $"KOT #{KotId} not found"
                : $"KOT #{kot.KotId} — {(kot.IsRoom ? "Room" : "Table")} {kot.TableNo}";
            _items = kot?.Items ?? new();
            // A new list is bound each time, so the CollectionView takes a fresh source and shows
            // the changed statuses.
            cvItems.ItemsSource = _items.ToList();
        }
        catch (Exception ex) { lblTitle.Text = $"Network error: {ex.Message}"; }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        SignalRService.Instance.ItemStatusChanged -= OnItemStatusChanged;
        SignalRService.Instance.ItemReady -= OnItemReady;
    }

    /// <summary>
    /// An ItemReady event is treated as a status change to "Ready".
    /// </summary>
    void OnItemReady(int kotId, int itemId) => OnItemStatusChanged(kotId, itemId, "Ready");

    void OnItemStatusChanged(int kotId, int itemId, string status) => MainThread.BeginInvokeOnMainThread(() =>
    {
        // Events for other KOTs are ignored; every line with the item id is updated, so the same
        // item appearing twice on one KOT changes in both lines.
        if (kotId != KotId) return;
        foreach (var item in _items.Where(i => i.ItemId == itemId)) item.Status = status;
        cvItems.ItemsSource = _items.ToList();
    });
}
