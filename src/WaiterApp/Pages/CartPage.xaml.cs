/*
 * Shows OrderCart's rows with a quantity and sends them to the server as one KOT. On 200 the new
 * KOT id is read from the JSON reply. On code 0, which PostKotAsync gives when the server can't be
 * reached, the KOT is queued in the local SQLite table. Any other code shows the status and body
 * and keeps the cart. After success or queuing, the cart is cleared and the app returns to the
 * dashboard.
 */
using System.Text.Json;
using WaiterApp.Services;

namespace WaiterApp.Pages;

public partial class CartPage : ContentPage
{
    public CartPage()
    {
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        lblTable.Text = $"{(OrderCart.IsRoom ? "Room" : "Table")} {OrderCart.TableNo}";
        cvCart.ItemsSource = OrderCart.Items;
        lblTotal.Text = $"Total ₹{OrderCart.Total:N0}";
    }

    async void OnSendClicked(object sender, EventArgs e)
    {
        var items = OrderCart.Items;
        var session = LoginPage.LoadSession();
        // A missing session is reported with the same empty-cart message.
        if (items.Count == 0 || session == null) { ShowError("The cart is empty."); return; }
        // The button stays disabled while the send runs; the finally re-enables it on every path
        // inside the try, including the server-error return.
        btnSend.IsEnabled = false;
        lblError.IsVisible = false;
        var kot = new KotPayload
        {
            LicNo = session.LicNo, WaiterId = session.WaiterId,
            TableId = OrderCart.TableId, TableNo = OrderCart.TableNo, IsRoom = OrderCart.IsRoom,
            Items = items.Select(r => new KotItem
            {
                ItemId = int.Parse(r.ItemId), ItemName = r.ItemName,
                // Without a picked chip the rate is the first batch's, so that batch goes.
                BatchId = r.SelectedBatchId != "" ? r.SelectedBatchId : r.Batches.FirstOrDefault()?.BatchId ?? "",
                BatchNo = r.SelectedBatchNo != "" ? r.SelectedBatchNo : r.Batches.FirstOrDefault()?.BatchNo ?? "",
                Qty = r.Qty, Rate = r.Rate, Instructions = r.Instructions
            }).ToList()
        };
        try
        {
            var (code, body) = await ApiService.Instance.PostKotAsync(kot);
            if (code == 200)
            {
                // The reply must carry an integer kotId property; GetProperty throws otherwise.
                var kotId = JsonDocument.Parse(body).RootElement.GetProperty("kotId").GetInt32();
                await DisplayAlert("KOT sent", $"KOT #{kotId} sent to the kitchen.", "OK");
            }
            else if (code == 0)
            {
                // A fresh LocalDb needs InitAsync before saving, since every query throws until
                // the connection is open.
                var db = new LocalDb();
                await db.InitAsync();
                await db.SavePendingKotAsync(kot);
                await DisplayAlert("Saved offline", "No connection: the KOT is kept and goes when back online.", "OK");
            }
            else
            {
                ShowError($"Server error {code}: {body}");
                return;
            }
            // Reached only on 200 or after offline queuing; the server-error branch returned
            // earlier, so the cart survives for a retry.
            OrderCart.Clear();
            await Shell.Current.GoToAsync("//DashboardPage");
        }
        finally { btnSend.IsEnabled = true; }
    }

    void ShowError(string msg)
    {
        lblError.Text = msg;
        lblError.IsVisible = true;
    }
}
