// Stand-in for the restaurant's server, which can't be had here: the master files of each licence
// (read from DIR/{licNo}/), tokens, KOTs kept in memory, and the SignalR hub the app listens to.
// The kitchen's and the cash desk's calls, which the app never makes, are here to try it with curl.
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5026 --data DIR
using System.Collections.Concurrent;
using System.Security.Cryptography;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddSignalR();
var app = builder.Build();
var dataDir = app.Configuration["data"] ?? "data";
var tokens = new ConcurrentDictionary<string, string>();   // token → licNo
var kots = new List<Kot>();
var hub = app.Services.GetRequiredService<IHubContext<OrdersHub>>();

// Everything but the master files and the token needs a token (the hub takes it as access_token).
app.Use(async (ctx, next) =>
{
    var path = ctx.Request.Path;
    if (path.StartsWithSegments("/api/master") || path.StartsWithSegments("/api/token")) { await next(); return; }
    var auth = ctx.Request.Headers.Authorization.ToString();
    var token = auth.StartsWith("Bearer ") ? auth[7..] : ctx.Request.Query["access_token"].ToString();
    if (!tokens.TryGetValue(token, out var licNo)) { ctx.Response.StatusCode = 401; return; }
    ctx.Items["licNo"] = licNo;
    await next();
});

app.MapGet("/api/master/{licNo}/{file}", (string licNo, string file) =>
{
    var path = Path.GetFullPath(Path.Combine(dataDir, licNo, file));
    return File.Exists(path) ? Results.File(path, "application/json") : Results.NotFound();
});

app.MapPost("/api/token", (TokenRequest req) =>
{
    if (!Directory.Exists(Path.Combine(dataDir, req.LicNo))) return Results.NotFound();
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
    tokens[token] = req.LicNo;
    return Results.Ok(new { token });
});

IEnumerable<Kot> Open(HttpContext ctx) => kots.Where(k => !k.Settled && k.LicNo == (string)ctx.Items["licNo"]!);

app.MapPost("/api/kot", async (Kot kot, HttpContext ctx) =>
{
    lock (kots)
    {
        kot.KotId = kots.Count + 1;
        kot.LicNo = (string)ctx.Items["licNo"]!;
        kot.Items.ForEach(i => i.Status = "Pending");
        kots.Add(kot);
    }
    await hub.Clients.All.SendAsync("NewOrder", kot.KotId);
    await hub.Clients.All.SendAsync("TableStateChanged", kot.TableId, "Occupied", kot.IsRoom);
    return Results.Ok(new { kotId = kot.KotId });
});

app.MapGet("/api/kots", (int? tableId, bool? isRoom, HttpContext ctx) =>
{
    lock (kots)
        return Open(ctx).Where(k => tableId == null || (k.TableId == tableId && k.IsRoom == (isRoom ?? false))).ToList();
});

app.MapGet("/api/kots/{kotId:int}", (int kotId, HttpContext ctx) =>
{
    lock (kots)
        return kots.FirstOrDefault(k => k.KotId == kotId && k.LicNo == (string)ctx.Items["licNo"]!) is Kot kot
            ? Results.Ok(kot) : Results.NotFound();
});

// The kitchen: an item's status; the KOT is ready once every item is.
app.MapPost("/api/kots/{kotId:int}/items/{itemId:int}", async (int kotId, int itemId, string status, HttpContext ctx) =>
{
    Kot? kot;
    lock (kots)
    {
        kot = Open(ctx).FirstOrDefault(k => k.KotId == kotId);
        kot?.Items.Where(i => i.ItemId == itemId).ToList().ForEach(i => i.Status = status);
    }
    if (kot == null) return Results.NotFound();
    await hub.Clients.All.SendAsync("ItemStatusChanged", kotId, itemId, status);
    if (status == "Ready")
    {
        await hub.Clients.All.SendAsync("ItemReady", kotId, itemId);
        if (kot.Items.All(i => i.Status == "Ready"))
            await hub.Clients.All.SendAsync("KotReady", kotId, $"{(kot.IsRoom ? "Room" : "Table")} {kot.TableNo}");
    }
    return Results.Ok();
});

// The cash desk: settling a table closes its KOTs.
app.MapPost("/api/tables/{tableId:int}/settle", async (int tableId, bool? isRoom, HttpContext ctx) =>
{
    List<Kot> settled;
    lock (kots)
    {
        settled = Open(ctx).Where(k => k.TableId == tableId && k.IsRoom == (isRoom ?? false)).ToList();
        settled.ForEach(k => k.Settled = true);
    }
    foreach (var k in settled) await hub.Clients.All.SendAsync("BillSettled", k.KotId);
    await hub.Clients.All.SendAsync("TableStateChanged", tableId, "Available", isRoom ?? false);
    return Results.Ok(new { settled = settled.Count });
});

app.MapHub<OrdersHub>("/hubs/orders");
app.Run();

record TokenRequest(string LicNo, string PartnerCode, int WaiterId);

class Kot
{
    public int KotId { get; set; }
    public string LicNo { get; set; } = "";
    public int WaiterId { get; set; }
    public int TableId { get; set; }
    public string TableNo { get; set; } = "";
    public bool IsRoom { get; set; }
    public List<KotLine> Items { get; set; } = new();
    [System.Text.Json.Serialization.JsonIgnore] public bool Settled { get; set; }
}

class KotLine
{
    public int ItemId { get; set; }
    public string ItemName { get; set; } = "";
    public string BatchId { get; set; } = "";
    public string BatchNo { get; set; } = "";
    public int Qty { get; set; }
    public double Rate { get; set; }
    public string Instructions { get; set; } = "";
    public string Status { get; set; } = "";
}

class OrdersHub : Hub { }
