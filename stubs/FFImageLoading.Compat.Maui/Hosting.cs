// Stand-in for the FFImageLoading.Maui package: the start-up hook (UseFFImageLoading).
using Microsoft.Maui.Hosting;

namespace FFImageLoading.Maui
{
    public static class FFImageLoadingHostingExtensions
    {
        /// <summary>Nothing to register: CachedImage is a plain MAUI Image here.</summary>
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}
