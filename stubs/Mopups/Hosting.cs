// Stand-in for the Mopups package: the start-up hook (Mopups.Hosting.ConfigureMopups).
using Microsoft.Maui.Hosting;

namespace Mopups.Hosting
{
    public static class MopupsHostingExtensions
    {
        /// <summary>Nothing to register here: popups are held by MopupService and shown by the host.</summary>
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder) => builder;
    }
}
