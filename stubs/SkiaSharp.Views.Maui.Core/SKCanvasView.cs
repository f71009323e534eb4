// Stand-in for the SkiaSharp.Views.Maui.Controls package: the canvas view (SkiaSharp.Views.Maui.Controls.SKCanvasView).
using Microsoft.Maui.Controls;

namespace SkiaSharp.Views.Maui.Controls
{
    /// <summary>
    /// A view whose content is painted by <see cref="PaintSurface"/> handlers. Painting is done by
    /// a platform renderer; there is none here, so nothing is drawn.
    /// </summary>
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>Asks the view's handler (the platform renderer, if any) to paint the surface again.</summary>
        public void InvalidateSurface()
        {
            Handler?.Invoke(nameof(InvalidateSurface));
        }
    }
}
