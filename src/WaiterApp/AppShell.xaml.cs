/*
 * Sets up the app's Shell and registers route names for the ordering, KOT and bill pages, so that
 * Shell navigation by those strings can build the matching page types.
 */
using WaiterApp.Pages;

namespace WaiterApp;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
        Routing.RegisterRoute("ItemGroupPage", typeof(ItemGroupPage));
        Routing.RegisterRoute("ItemsPage", typeof(ItemsPage));
        Routing.RegisterRoute("CartPage", typeof(CartPage));
        Routing.RegisterRoute("KotListPage", typeof(KotListPage));
        Routing.RegisterRoute("KotDetailPage", typeof(KotDetailPage));
        Routing.RegisterRoute("ActiveKotsPage", typeof(ActiveKotsPage));
        Routing.RegisterRoute("BillPage", typeof(BillPage));
    }
}
