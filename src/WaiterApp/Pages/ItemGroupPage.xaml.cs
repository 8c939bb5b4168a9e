/*
 * Starts a new order: it starts or resumes OrderCart for the table, shows the cart count and
 * total, and lists only the item groups that have at least one cached item. Picking a group opens
 * ItemsPage with that group's id.
 */
using WaiterApp.Services;

namespace WaiterApp.Pages;

[QueryProperty(nameof(TableId), "tableId")]
[QueryProperty(nameof(TableNo), "tableNo")]
[QueryProperty(nameof(IsRoom), "isRoom")]
public partial class ItemGroupPage : ContentPage
{
    public int TableId { get; set; }
    public string TableNo { get; set; } = "";
    public bool IsRoom { get; set; }

    public ItemGroupPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The same table and room flag with rows present keep the existing cart, so coming back
        // here from ItemsPage keeps the quantities.
        OrderCart.Start(TableId, TableNo, IsRoom);
        lblTable.Text = $"{(IsRoom ? "Room" : "Table")} {TableNo} — new order";
        btnCart.Text = $"Cart ({OrderCart.Items.Count}) ₹{OrderCart.Total:N0}";
        // Only the groups that have items are offered.
        var withItems = await MasterCache.GetGroupIdsWithItemsAsync();
        cvGroups.ItemsSource = (await MasterCache.GetGroupsAsync())
            .Where(g => withItems.Contains(MasterCache.NId(g.Id))).ToList();
    }

    async void OnGroupSelected(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.FirstOrDefault() is not GroupCached g) return;
        cvGroups.SelectedItem = null;
        await Shell.Current.GoToAsync("ItemsPage", new Dictionary<string, object> { ["groupId"] = g.Id });
    }

    async void OnCartClicked(object sender, EventArgs e) => await Shell.Current.GoToAsync("CartPage");
}
