/*
 * Lists the items of one group with their batches priced by the session's rate mode. A cart row is
 * created per item the first time the item is shown and reused afterwards. The rows live in
 * OrderCart.Rows, so the quantity, chosen batch and instructions set here are what CartPage sends;
 * the plus, minus and chip handlers edit those shared rows directly.
 */
using WaiterApp.Models;
using WaiterApp.Services;

namespace WaiterApp.Pages;

[QueryProperty(nameof(GroupId), "groupId")]
public partial class ItemsPage : ContentPage
{
    public string GroupId { get; set; } = "";

    public ItemsPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        var rateMode = LoginPage.LoadSession()?.RateMode ?? "SalePrice";
        // Batches are grouped by normalised item id once; an item with no batches gets an empty
        // group from the lookup.
        var batches = (await MasterCache.GetAllBatchesAsync()).ToLookup(b => MasterCache.NId(b.ItemId));
        var rows = new List<ItemRow>();
        foreach (var item in await MasterCache.GetItemsAsync(GroupId))
        {
            var id = MasterCache.NId(item.Id);
            // A row already in the cart keeps its quantity, batch and instructions.
            var row = OrderCart.Rows.FirstOrDefault(r => r.ItemId == id);
            if (row == null)
            {
                var options = batches[id].Select(b => new BatchOption
                {
                    BatchId = b.Id, BatchNo = b.BatchNo, SalePrice = b.SalePrice, MRP = b.MRP,
                    PurchasePrice = b.PurchasePrice, BasicPrice = b.BasicPrice,
                    MinimumSale = b.MinimumSale, SelfVal = b.SelfVal
                }).ToList();
                options.ForEach(o => o.Price = o.GetPrice(rateMode));
                row = new ItemRow
                {
                    ItemId = id, ItemName = item.ItemName, Batches = options,
                    BasePrice = options.Count > 0 ? options[0].Price : 0
                };
                OrderCart.Rows.Add(row);
            }
            rows.Add(row);
        }
        cvItems.ItemsSource = rows;
    }

    void OnPlusClicked(object sender, EventArgs e) => ((ItemRow)((BindableObject)sender).BindingContext).Qty++;
    void OnMinusClicked(object sender, EventArgs e) => ((ItemRow)((BindableObject)sender).BindingContext).Qty--;

    void OnChipClicked(object sender, EventArgs e)
    {
        var batch = (BatchOption)((BindableObject)sender).BindingContext;
        // The owning row is found by searching the cart rows for this chip; First throws if no row
        // holds it.
        var row = OrderCart.Rows.First(r => r.Batches.Contains(batch));
        // Marks exactly this chip selected and clears the row's other chips.
        row.Batches.ForEach(b => b.IsSelected = b == batch);
        row.SelectedBatchId = batch.BatchId;
        row.SelectedBatchNo = batch.BatchNo;
        // Takes the price computed for the rate mode when the row was built.
        row.SelectedRate = batch.Price;
    }

    async void OnCartClicked(object sender, EventArgs e) => await Shell.Current.GoToAsync("CartPage");
}
