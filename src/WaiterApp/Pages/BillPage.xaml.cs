/*
 * Builds a bill for one table or room from the server. Every open KOT's items are flattened into
 * lines of quantity × rate and amount, and the total is the sum of Qty × Rate; on a network error
 * the total label shows the message instead.
 */
using WaiterApp.Services;

namespace WaiterApp.Pages;

/// <summary>A line of the bill: qty × rate and the amount.</summary>
public record BillLine(string ItemName, string QtyRate, string Amount);

[QueryProperty(nameof(TableId), "tableId")]
[QueryProperty(nameof(TableNo), "tableNo")]
[QueryProperty(nameof(IsRoom), "isRoom")]
public partial class BillPage : ContentPage
{
    public int TableId { get; set; }
    public string TableNo { get; set; } = "";
    public bool IsRoom { get; set; }

    public BillPage()
    {
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        lblTable.Text = $"{(IsRoom ? "Room" : "Table")} {TableNo} — bill";
        try
        {
            // Items of all the table's KOTs go into one list, so an item ordered on two KOTs gives
            // two lines, e.g. 2 × ₹50 and 1 × ₹50, for a total of ₹150.
            var items = (await ApiService.Instance.GetKotsAsync(TableId, IsRoom)).SelectMany(k => k.Items).ToList();
            cvLines.ItemsSource = items.Select(i =>
                new BillLine(i.ItemName, $"{i.Qty} × ₹{i.Rate:N2}", $"₹{i.Qty * i.Rate:N2}")).ToList();
            lblTotal.Text = $"Total ₹{items.Sum(i => i.Qty * i.Rate):N2}";
        }
        catch (Exception ex) { lblTotal.Text = $"Network error: {ex.Message}"; }
    }
}
