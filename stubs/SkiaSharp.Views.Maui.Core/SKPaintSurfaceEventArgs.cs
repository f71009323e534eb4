// Stand-in for the SkiaSharp.Views.Maui.Core package: the paint event's arguments (SkiaSharp.Views.Maui.SKPaintSurfaceEventArgs).
namespace SkiaSharp.Views.Maui
{
    /// <summary>The surface to paint and its size and format.</summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}
