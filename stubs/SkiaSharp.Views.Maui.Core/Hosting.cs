// Stand-in for the SkiaSharp.Views.Maui.Controls package: the start-up hook (SkiaSharp.Views.Maui.Controls.Hosting.UseSkiaSharp).
using Microsoft.Maui.Hosting;

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class SkiaSharpHostingExtensions
    {
        /// <summary>Nothing to register: there is no renderer for SKCanvasView here.</summary>
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
