/*
 * Lists the open KOTs of one table or room and opens KotDetailPage for the KOT that is tapped.
 * OpenKot is static and shared with ActiveKotsPage; it takes the list so it can clear that list's
 * selection.
 */
using WaiterApp.Services;

namespace WaiterApp.Pages;

[QueryProperty(nameof(TableId), "tableId")]
[QueryProperty(nameof(TableNo), "tableNo")]
[QueryProperty(nameof(IsRoom), "isRoom")]
public partial class KotListPage : ContentPage
{
    public int TableId { get; set; }
    public string TableNo { get; set; } = "";
    public bool IsRoom { get; set; }

    public KotListPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        lblTable.Text = $"{(IsRoom ? "Room" : "Table")} {TableNo} — KOTs";
        try { cvKots.ItemsSource = await ApiService.Instance.GetKotsAsync(TableId, IsRoom); }
        catch (Exception ex) { lblTable.Text = $"Network error: {ex.Message}"; }
    }

    /// <summary>
    /// Clearing the selection raises the event again with nothing selected, and that second call
    /// returns at once because FirstOrDefault gives null.
    /// </summary>
    internal static async void OpenKot(CollectionView list, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not KotPayload kot) return;
        list.SelectedItem = null;
        await Shell.Current.GoToAsync("KotDetailPage", new Dictionary<string, object> { ["kotId"] = kot.KotId });
    }

    void OnKotSelected(object sender, SelectionChangedEventArgs e) => OpenKot(cvKots, e);
}
