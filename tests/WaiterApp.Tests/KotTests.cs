/*
 * Posts KOTs through the app's ApiService to the stub server. Then it checks the per-table and
 * active lists, the detail as the kitchen changes item statuses, the bill and settling.
 */
using WaiterApp.Services;

namespace WaiterApp.Tests;

// KOT lists, the detail with the kitchen's notices, the bill and settling.
public class KotTests
{
    /// <summary>
    /// Returns the id the server assigns, so tests never depend on how many KOTs earlier tests left
    /// in its in-memory list.
    /// </summary>
    static async Task<int> Kot(int tableId, params (int id, string name, int qty, double rate)[] items)
    {
        var (code, body) = await ApiService.Instance.PostKotAsync(new KotPayload
        {
            TableId = tableId, TableNo = tableId.ToString(),
            Items = items.Select(i => new KotItem { ItemId = i.id, ItemName = i.name, Qty = i.qty, Rate = i.rate }).ToList()
        });
        Assert.Equal(200, code);
        return System.Text.Json.JsonDocument.Parse(body).RootElement.GetProperty("kotId").GetInt32();
    }

    [Fact]
    public async Task Kot_lists_and_the_detail_follow_the_kitchen()
    {
        Rig.SignIn();
        var k5 = await Kot(5, (101, "Paneer Tikka", 2, 180), (102, "Veg Soup", 1, 90));
        var k6 = await Kot(6, (201, "Dal Makhani", 1, 240));
        // The table's row, then option 2 of the action sheet, lists only table 5's KOTs.
        Rig.Run($"pick {Rig.RowOf("Ground | 5")}", "2");
        Assert.DoesNotContain($"KOT #{k6} |", Rig.Until($"KOT #{k5} |"));
        Rig.Run("back", "tap btnActiveKots");
        Rig.Until($"KOT #{k6} |");
        // A KOT posted while the list is open must appear without any command.
        var k7 = await Kot(6, (102, "Veg Soup", 1, 90));
        Rig.Until($"KOT #{k7} |");

        Rig.Run($"pick {Rig.RowOf($"KOT #{k5} |")}");
        Rig.Until("Paneer Tikka | × 2 | Pending");
        await Rig.Post($"/api/kots/{k5}/items/101?status=Preparing");
        Rig.Until("Paneer Tikka | × 2 | Preparing");
        await Rig.Post($"/api/kots/{k5}/items/101?status=Ready");
        await Rig.Post($"/api/kots/{k5}/items/102?status=Ready");
        Rig.Until("Veg Soup | × 1 | Ready");
        // Item 102 is Ready last, so the whole KOT is ready and the app shows a toast naming Table
        // 5 and vibrates.
        Assert.True(SpinWait.SpinUntil(() => Rig.Output.Contains($"[toast] ✅ Table 5 — ORDER READY · KOT #{k5}"), 5000));
        Assert.Contains("[vibrate 900 ms]", Rig.Output);
    }

    [Fact]
    public async Task Bill_totals_the_table_and_settling_frees_it()
    {
        Rig.SignIn();
        // Settling first closes any KOTs earlier tests left on table 6, so the bill holds only
        // this one: 2 × 180 = 360 plus 240 gives 600.
        await Rig.Post("/api/tables/6/settle?isRoom=false");
        var kot = await Kot(6, (101, "Paneer Tikka", 2, 180), (201, "Dal Makhani", 1, 240));
        Rig.Until("Ground | 6 | Running");
        Rig.Run($"pick {Rig.RowOf("Ground | 6")}", "3");
        var bill = Rig.Until("─ BillPage");
        Assert.Contains("Paneer Tikka | 2 × ₹180.00 | ₹360.00", bill);
        Assert.Contains("Total ₹600.00", bill);

        Rig.Run("back", "tap btnActiveKots");
        Rig.Until($"KOT #{kot} |");
        await Rig.Post("/api/tables/6/settle?isRoom=false");
        Assert.True(SpinWait.SpinUntil(() => !Rig.Show().Contains($"KOT #{kot} |"), 5000));
        Rig.Run("back");
        Rig.Until("Ground | 6 | Free");
    }
}
