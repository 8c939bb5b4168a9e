/*
 * Builds the MAUI app by setting up SQLite, fonts and page registrations, then ties two triggers
 * to SyncPendingKotsAsync: internet access returning and SignalR reconnecting. That method drains
 * KOTs queued in the local database by posting each one to the API in order. A single-slot
 * semaphore keeps overlapping triggers from running it twice.
 */
using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;
using WaiterApp.Pages;
using WaiterApp.Services;

namespace WaiterApp;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        // The SQLite native provider must be set up before LocalDb opens a connection in
        // SyncPendingKotsAsync.
        SQLitePCL.Batteries_V2.Init();
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
            });

        // Register pages
        builder.Services.AddSingleton<LoginPage>();
        builder.Services.AddSingleton<DashboardPage>();
        builder.Services.AddTransient<ItemGroupPage>();
        builder.Services.AddTransient<ItemsPage>();
        builder.Services.AddTransient<CartPage>();
        builder.Services.AddTransient<KotListPage>();
        builder.Services.AddTransient<KotDetailPage>();
        builder.Services.AddTransient<ActiveKotsPage>();
        builder.Services.AddTransient<BillPage>();

        // Sync pending KOTs when internet access comes back.
        Connectivity.ConnectivityChanged += async (_, args) =>
        {
            if (args.NetworkAccess == NetworkAccess.Internet)
                await SyncPendingKotsAsync();
        };

        // Also sync the moment SignalR reconnects.
        SignalRService.Instance.Reconnected += SyncPendingKotsAsync;

        return builder.Build();
    }

    private static readonly SemaphoreSlim _syncLock = new(1, 1);

    internal static async Task SyncPendingKotsAsync()
    {
        // Only one sync at a time, even if multiple events fire concurrently
        if (!await _syncLock.WaitAsync(0)) return;
        try
        {
            // Without a token nothing is sent, and pending rows wait for a later trigger.
            if (!ApiService.Instance.HasToken) return;

            var db = new LocalDb();
            await db.InitAsync();

            var pending = await db.GetPendingKotsAsync();
            if (pending.Count == 0) return;

            foreach (var row in pending)
            {
                // Any exception, including malformed JSON, ends the loop, so this row and all
                // later rows stay queued for the next sync.
                try
                {
                    var kot = System.Text.Json.JsonSerializer.Deserialize<KotPayload>(
                        row.KotJson, new System.Text.Json.JsonSerializerOptions(System.Text.Json.JsonSerializerDefaults.Web));
                    // A row whose JSON deserialises to null is discarded rather than retried.
                    if (kot is null)
                    {
                        await db.DeletePendingKotAsync(row.LocalId);
                        continue;
                    }

                    var (httpCode, resp) = await ApiService.Instance.PostKotAsync(kot);

                    // Any status above zero removes the row whatever the code was, so a rejected
                    // KOT is not retried.
                    if (httpCode > 0 || resp == "")
                        await db.DeletePendingKotAsync(row.LocalId);
                }
                catch { break; }
            }
        }
        finally { _syncLock.Release(); }
    }
}
