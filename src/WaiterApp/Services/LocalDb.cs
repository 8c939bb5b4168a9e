/*
 * SQLite store in the app's local data folder. It holds cached copies of groups, items, batches
 * and tables, plus KOTs queued while offline. InitAsync must be called on each instance before
 * use: it opens the connection and creates any missing tables. Master tables are replaced
 * wholesale inside a transaction, and pending KOTs are stored as Web-style JSON and read back
 * oldest first.
 */
using SQLite;

namespace WaiterApp.Services;

// Cached masters (filled by MasterCache) and KOTs waiting for the network.
public class GroupCached
{
    /// <summary>
    /// Ids are stored as strings.
    /// </summary>
    public string Id        { get; set; } = "";
    public string GroupName { get; set; } = "";
}

public class ItemCached
{
    public string Id        { get; set; } = "";
    public string GroupId   { get; set; } = "";
    public string GroupName { get; set; } = "";
    public string ItemName  { get; set; } = "";
    public string OT1 { get; set; } = "";
    public string OT2 { get; set; } = "";
    public string OT3 { get; set; } = "";
    public string OT4 { get; set; } = "";
}

public class BatchCached
{
    public string Id            { get; set; } = "";
    public string ItemId        { get; set; } = "";
    public string BatchNo       { get; set; } = "";
    public double SalePrice     { get; set; }
    public double MRP           { get; set; }
    public double PurchasePrice { get; set; }
    public double BasicPrice    { get; set; }
    public double MinimumSale   { get; set; }
    public double SelfVal       { get; set; }
}

public class TableMasterCached
{
    public int    TableId { get; set; }
    public string TableNo { get; set; } = "";
    public string Floor   { get; set; } = "";
    /// <summary>
    /// The room flag lets tables and rooms share one SQLite table; TableId alone can repeat across
    /// the two.
    /// </summary>
    public bool   IsRoom  { get; set; }
}

public class PendingKot
{
    /// <summary>
    /// SQLite assigns the id on insert; it sets the queue order and is the key used for deletion.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int    LocalId { get; set; }
    public string KotJson { get; set; } = "";
}

public class LocalDb
{
    SQLiteAsyncConnection? _conn;
    /// <summary>
    /// Every query goes through this property, so any call before InitAsync throws.
    /// </summary>
    SQLiteAsyncConnection Db => _conn ?? throw new InvalidOperationException("LocalDb.InitAsync was not called.");

    public static string DbPath => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
        "waiter.db3");

    public async Task InitAsync()
    {
        // A second InitAsync reuses the open connection, and table creation adds only the tables
        // that are missing.
        _conn ??= new SQLiteAsyncConnection(DbPath);
        await _conn.CreateTablesAsync(CreateFlags.None,
            typeof(GroupCached), typeof(ItemCached), typeof(BatchCached), typeof(TableMasterCached), typeof(PendingKot));
    }

    // Each Save… replaces every row of its table.
    Task ReplaceAsync<T>(IEnumerable<T> rows) => Db.RunInTransactionAsync(c =>
    {
        // Delete and insert share one transaction, so a failed insert rolls back to the old rows
        // instead of leaving an empty table.
        c.DeleteAll<T>();
        c.InsertAll(rows);
    });

    public Task SaveGroupsAsync(IEnumerable<GroupCached> rows) => ReplaceAsync(rows);
    public Task SaveItemsAsync(IEnumerable<ItemCached> rows) => ReplaceAsync(rows);
    public Task SaveBatchesAsync(IEnumerable<BatchCached> rows) => ReplaceAsync(rows);
    public Task SaveTableMastersAsync(IEnumerable<TableMasterCached> rows) => ReplaceAsync(rows);

    public Task<int> GroupCountAsync() => Db.Table<GroupCached>().CountAsync();
    public Task<List<GroupCached>> GetGroupsAsync() => Db.Table<GroupCached>().ToListAsync();
    public Task<List<BatchCached>> GetAllBatchesAsync() => Db.Table<BatchCached>().ToListAsync();
    public Task<List<TableMasterCached>> GetTableMastersAsync() => Db.Table<TableMasterCached>().ToListAsync();

    public async Task<List<ItemCached>> GetItemsByGroupAsync(string groupId) =>
        (await Db.Table<ItemCached>().ToListAsync()).Where(i => MasterCache.NId(i.GroupId) == groupId).ToList();

    public async Task<HashSet<string>> GetGroupIdsWithItemsAsync() =>
        (await Db.Table<ItemCached>().ToListAsync()).Select(i => MasterCache.NId(i.GroupId)).ToHashSet();

    // ── KOTs queued while offline ──
    public Task<List<PendingKot>> GetPendingKotsAsync() => Db.Table<PendingKot>().OrderBy(p => p.LocalId).ToListAsync();
    public Task<int> DeletePendingKotAsync(int localId) => Db.DeleteAsync<PendingKot>(localId);
    /// <summary>
    /// Serialized with Web defaults, so property names are camelCase, e.g. kotId and tableNo.
    /// </summary>
    public Task<int> SavePendingKotAsync(KotPayload kot) => Db.InsertAsync(new PendingKot
    {
        KotJson = System.Text.Json.JsonSerializer.Serialize(kot,
            new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web))
    });
}
