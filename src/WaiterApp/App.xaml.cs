/*
 * Alerts staff when an order is ready: each KotReady event from the shared SignalR service
 * vibrates the device and shows a long toast with the location and KOT number, and the first
 * window opens on an AppShell.
 */
namespace WaiterApp {
    using System;
    using CommunityToolkit.Maui.Alerts;
    using CommunityToolkit.Maui.Core;
    using Microsoft.Maui.ApplicationModel;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Devices;
    
    public partial class App : Application {
        
        public App() {
            this.InitializeComponent();
            // Queued onto the main thread so the toast is shown from UI code, whatever thread
            // raises KotReady.
            WaiterApp.Services.SignalRService.Instance.KotReady += (kotId, location) => MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Any exception from the vibration or the toast is discarded here.
                try
                {
                    Vibration.Default.Vibrate(TimeSpan.FromMilliseconds(900));
                    await Toast.Make($"✅ {location} — ORDER READY · KOT #{kotId}",
                        ToastDuration.Long, 16).Show();
                }
                catch { }
            });
        }
        
        protected override Window CreateWindow(IActivationState? activationState) {
            return new Window(new AppShell());
        }
    }
}
