/*
 * Walks the order screens of the signed-in app and checks what reaches the stub server. It also
 * checks how a KOT sent offline waits in LocalDb, how the sync sorts queued rows, and the price
 * rules of a row and a batch.
 */
using System.Text.RegularExpressions;
using SQLite;
using WaiterApp.Models;
using WaiterApp.Pages;
using WaiterApp.Services;

namespace WaiterApp.Tests;

// Taking an order, KOT posting and the offline queue.
public class OrderTests
{
    [Fact]
    public async Task Order_from_two_groups_goes_as_one_kot()
    {
        Rig.SignIn();
        Rig.Run($"pick {Rig.RowOf("First | 12")}", "1");
        Assert.DoesNotContain("Desserts", Rig.Until("2. Main Course"));
        Rig.Run("pick 1");
        Rig.Until("Paneer Tikka");
        // Quantity goes 1, then 0, stays at 0, then 1 and 2; tap 1 Full hits row 1's chip whose
        // text starts with Full.
        Rig.Run("tap 1 btnPlus", "tap 1 btnMinus", "tap 1 btnMinus", "tap 1 btnPlus", "tap 1 btnPlus",
            "tap 1 Full", "type 1 entInstructions less spicy");
        // 2 × ₹320 for the Full batch gives ₹640.
        Assert.Contains("Paneer Tikka | btnMinus [−] | 2 | btnPlus [+] | [Half  ₹180] | [Full  ₹320] | Full | ₹640", Rig.Show());
        Rig.Run("back", "pick 2");
        Rig.Until("Dal Makhani");
        Rig.Run("tap 1 btnPlus", "tap btnCart");
        // ₹640 plus one Dal Makhani at ₹240 gives ₹880, with both groups in one cart.
        Assert.Contains("Total ₹880", Rig.Until("─ CartPage"));
        Rig.Run("tap btnSend");
        // The alert's text holds the new KOT's number; OK answers it.
        var kotId = int.Parse(Regex.Match(Rig.Dialog(), @"KOT #(\d+) sent").Groups[1].Value);
        Rig.Run("OK");
        Rig.Until("First | 12 | Running");

        var kot = (await ApiService.Instance.GetKotAsync(kotId))!;
        Assert.Equal((12, "12", false), (kot.TableId, kot.TableNo, kot.IsRoom));
        Assert.Collection(kot.Items,
            i => Assert.Equal((101, "2", "Full", 2, 320.0, "less spicy", "Pending"), (i.ItemId, i.BatchId, i.BatchNo, i.Qty, i.Rate, i.Instructions, i.Status)),
            i => Assert.Equal((201, "4", "Plate", 1, 240.0, ""), (i.ItemId, i.BatchId, i.BatchNo, i.Qty, i.Rate, i.Instructions)));
    }

    [Fact]
    public async Task Kot_sent_offline_waits_in_sqlite_until_the_network_returns()
    {
        Rig.SignIn();
        Rig.Run($"pick {Rig.RowOf("Room | 101")}", "1");
        Rig.Until("Starters");
        Rig.Run("pick 1");
        Rig.Until("Veg Soup");
        // Row 2's soup goes in the cart, then the network is switched off before sending.
        Rig.Run("tap 2 btnPlus", "tap btnCart", "net off", "tap btnSend");
        Assert.Contains("goes when back online", Rig.Dialog());
        Rig.Run("OK");
        var db = new LocalDb();
        await db.InitAsync();
        Assert.Contains("Veg Soup", Assert.Single(await db.GetPendingKotsAsync()).KotJson);

        Rig.Run("net on");
        Assert.True(SpinWait.SpinUntil(() => db.GetPendingKotsAsync().Result.Count == 0, 10000));
        Assert.Contains(await ApiService.Instance.GetKotsAsync(101, true), k => k.Items.Single().ItemName == "Veg Soup");
    }

    [Fact]
    public async Task Sync_keeps_unsent_rows_and_deletes_sent_and_unreadable_ones()
    {
        Rig.SignIn();
        var db = new LocalDb();
        await db.InitAsync();
        // A row whose JSON reads as null sits beside a valid one.
        await new SQLiteAsyncConnection(LocalDb.DbPath).InsertAsync(new PendingKot { KotJson = "null" });
        await db.SavePendingKotAsync(new KotPayload
            { TableId = 6, TableNo = "6", Items = [new KotItem { ItemId = 102, ItemName = "Veg Soup", Qty = 1, Rate = 90 }] });
        var jwt = LoginPage.LoadSession()!.Jwt;

        // With no token, both rows stay in the queue.
        ApiService.Instance.Configure(Rig.Url, "");
        await MauiProgram.SyncPendingKotsAsync();
        Assert.Equal(2, (await db.GetPendingKotsAsync()).Count);

        // With an unreachable server, only the unreadable row goes; the valid one stays queued.
        ApiService.Instance.Configure("http://127.0.0.1:9", jwt);
        await MauiProgram.SyncPendingKotsAsync();
        Assert.Contains("Veg Soup", Assert.Single(await db.GetPendingKotsAsync()).KotJson);

        // With the right server and token, the valid row is sent and deleted.
        ApiService.Instance.Configure(Rig.Url, jwt);
        await MauiProgram.SyncPendingKotsAsync();
        Assert.Empty(await db.GetPendingKotsAsync());
    }

    [Fact]
    public void Row_rate_falls_back_to_the_base_price_and_qty_stays_at_zero_or_more()
    {
        var row = new ItemRow { BasePrice = 120, Qty = 3 };
        Assert.Equal("₹360", row.AmountText);
        row.SelectedRate = 150;
        Assert.Equal("₹450", row.AmountText);
        row.Qty = -1;
        // A negative quantity shows as 0 and no amount.
        Assert.Equal(("0", ""), (row.QtyText, row.AmountText));
    }

    /// <summary>
    /// Only MRP mode picks the MRP; each other mode shown takes the sale price.
    /// </summary>
    [Theory]
    [InlineData("MRP", 200)]
    [InlineData("BasicPrice", 180)]
    [InlineData("Retail", 180)]
    public void Batch_price_follows_the_rate_mode_else_the_sale_price(string rateMode, double price) =>
        Assert.Equal(price, new BatchOption { SalePrice = 180, MRP = 200 }.GetPrice(rateMode));
}
