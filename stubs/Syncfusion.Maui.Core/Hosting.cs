// Stand-in for the Syncfusion.Maui.Core package: the start-up hook (Syncfusion.Maui.Core.Hosting.ConfigureSyncfusionCore).
using Microsoft.Maui.Hosting;

namespace Syncfusion.Maui.Core.Hosting
{
    public static class SyncfusionCoreHostingExtensions
    {
        /// <summary>Nothing to register: the stand-in controls are plain MAUI views.</summary>
        public static MauiAppBuilder ConfigureSyncfusionCore(this MauiAppBuilder builder) => builder;
    }
}
