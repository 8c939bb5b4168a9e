using WaiterApp.Pages;

namespace WaiterApp.Services;

/// <summary>The order being taken: its table and the rows of every group opened; rows with Qty &gt; 0 are the cart.</summary>
public static class OrderCart
{
    public static int    TableId { get; private set; }
    public static string TableNo { get; private set; } = "";
    public static bool   IsRoom  { get; private set; }
    public static List<ItemRow> Rows { get; } = new();

    public static List<ItemRow> Items => Rows.Where(r => r.Qty > 0).ToList();
    public static double Total => Items.Sum(r => r.Qty * r.Rate);

    /// <summary>A new table starts an empty cart; the same table keeps it.</summary>
    public static void Start(int tableId, string tableNo, bool isRoom)
    {
        if (tableId == TableId && isRoom == IsRoom && Rows.Count > 0) return;
        (TableId, TableNo, IsRoom) = (tableId, tableNo, isRoom);
        Rows.Clear();
    }

    public static void Clear() => Rows.Clear();
}
