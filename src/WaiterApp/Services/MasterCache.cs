using WaiterApp.Models;

namespace WaiterApp.Services;

// =============================================================
//  MASTER CACHE — SQLite + static
//  When SQLite already holds data it is served at once and the
//  server is refreshed silently in the background.
// =============================================================
public static class MasterCache
{
    static readonly LocalDb _db = new();
    static bool _dbReady = false;
    static string _licNo = "";

    // Loaded from SQLite or fresh API
    public static List<TableMasterCached> CachedTables { get; private set; } = new();
    public static bool IsReady { get; private set; } = false;
    public static event Action? DataChanged;

    static Task? _initTask = null;

    public static Task InitAsync(string licNo)
    {
        // Stored before the reuse check, so a background or later fetch uses the most recent
        // licence number even when init is not rerun.
        _licNo = licNo;
        // If faulted, reset so next call retries
        if (_initTask != null && _initTask.IsFaulted)
            _initTask = null;
        // Callers arriving during a load share one task, so SQLite opens and the server is hit
        // only once. A completed task is reused, so later calls return at once.
        _initTask ??= DoInitAsync();
        return _initTask;
    }

    static async Task DoInitAsync()
    {
        if (!_dbReady) { await _db.InitAsync(); _dbReady = true; }
        // Only the group count decides between serving the cache and waiting for the server. Items
        // or tables alone do not count.
        if (await _db.GroupCountAsync() > 0)
        {
            // SQLite has data — load instantly, no API call
            CachedTables = await _db.GetTableMastersAsync();
            IsReady = true;
            DataChanged?.Invoke();
            // Silent background refresh from API
            _ = Task.Run(FetchFromServerAsync);
        }
        else
        {
            // First ever load — fetch from server
            await FetchFromServerAsync();
            CachedTables = await _db.GetTableMastersAsync();
            IsReady = true;
            DataChanged?.Invoke();
            // Nothing came from the server, so the next call tries the load again
            if (await _db.GroupCountAsync() == 0) _initTask = null;
        }
    }

    // Always refreshes from the server
    public static async Task RefreshAsync()
    {
        await FetchFromServerAsync();
        CachedTables = await _db.GetTableMastersAsync();
        IsReady = true;
        // Marks init as done so a later InitAsync does not start another load after an explicit
        // refresh that loaded the masters.
        if (await _db.GroupCountAsync() > 0) _initTask = Task.CompletedTask;
        DataChanged?.Invoke();
    }

    static async Task FetchFromServerAsync()
    {
        if (string.IsNullOrEmpty(_licNo)) return;
        try
        {
            // Call all master file endpoints in parallel
            var t1 = ApiService.Instance.GetMasterFileAsync<List<ItemGroupMaster>>(_licNo, "itemGroup.json");
            var t2 = ApiService.Instance.GetMasterFileAsync<List<ItemMaster>>(_licNo, "items.json");
            var t3 = ApiService.Instance.GetMasterFileAsync<List<BatchMaster>>(_licNo, "batch.json");
            var t4 = ApiService.Instance.GetMasterFileAsync<List<TableMaster>>(_licNo, "tables.json");
            var t5 = ApiService.Instance.GetMasterFileAsync<List<RoomMaster>>(_licNo, "room.json");
            // All five requests must finish before any save. If one throws, nothing from this
            // round is written.
            await Task.WhenAll(t1, t2, t3, t4, t5);

            var groups = t1.Result;
            var items = t2.Result;
            var batches = t3.Result;
            var tables = t4.Result;
            var rooms = t5.Result;

            // Null or empty lists skip the save, so a bad or empty response never replaces rows
            // already cached.
            if (groups != null && groups.Count > 0)
                await _db.SaveGroupsAsync(groups.Select(g => new GroupCached
                {
                    Id = g.GroupId.ToString(),
                    GroupName = g.Name
                }));

            if (items != null && items.Count > 0)
                await _db.SaveItemsAsync(items.Select(i => new ItemCached
                {
                    Id = i.ItemId.ToString(),
                    GroupId = i.GroupId.ToString(),
                    GroupName = i.GroupName,
                    ItemName = i.Name,
                    OT1 = i.OT1,
                    OT2 = i.OT2,
                    OT3 = i.OT3,
                    OT4 = i.OT4
                }));

            if (batches != null && batches.Count > 0)
                await _db.SaveBatchesAsync(batches.Select(b => new BatchCached
                {
                    Id = b.BatchId.ToString(),
                    ItemId = b.ItemId.ToString(),
                    BatchNo = b.BatchNo,
                    SalePrice = b.SalePrice,
                    MRP = b.MRP,
                    PurchasePrice = b.PurchasePrice,
                    BasicPrice = b.BasicPrice,
                    MinimumSale = b.MinimumSale,
                    SelfVal = b.SelfVal
                }));

            // Tables and rooms share one list, told apart by IsRoom. Rooms have no floor, so it is
            // set to empty.
            var tableCache = new List<TableMasterCached>();
            if (tables != null && tables.Count > 0)
                tableCache.AddRange(tables.Select(t => new TableMasterCached
                {
                    TableId = t.TableId,
                    TableNo = t.TableNo,
                    Floor = t.Floor,
                    IsRoom = false
                }));
            if (rooms != null && rooms.Count > 0)
                tableCache.AddRange(rooms.Select(r => new TableMasterCached
                {
                    TableId = r.RoomId,
                    TableNo = r.RoomNo,
                    Floor = "",
                    IsRoom = true
                }));
            if (tableCache.Count > 0)
                await _db.SaveTableMastersAsync(tableCache);
        }
        catch (Exception)
        {
            // Silent fail — cached data from SQLite is still used
        }
    }

    // ── Read methods (called by pages instead of API directly) ──

    public static Task<List<GroupCached>> GetGroupsAsync()
        => _db.GetGroupsAsync();

    public static Task<HashSet<string>> GetGroupIdsWithItemsAsync()
        => _db.GetGroupIdsWithItemsAsync();

    public static Task<List<ItemCached>> GetItemsAsync(string groupId)
        => _db.GetItemsByGroupAsync(NId(groupId));

    public static Task<List<BatchCached>> GetAllBatchesAsync()
        => _db.GetAllBatchesAsync();

    public static Task<List<TableMasterCached>> GetTableMastersAsync()
        => _db.GetTableMastersAsync();

    /// <summary>
    /// Collapses numeric ids that arrive as decimals, so "12.0" and "12" map to the same key, and
    /// trims others. Null or whitespace comes back unchanged. Fractions truncate: "12.7" gives
    /// "12".
    /// </summary>
    public static string NId(string? s)
    {
        if (string.IsNullOrWhiteSpace(s)) return s!;
        if (double.TryParse(s, System.Globalization.NumberStyles.Float,
            System.Globalization.CultureInfo.InvariantCulture, out double d))
            return ((long)d).ToString();
        return s.Trim();
    }
}
