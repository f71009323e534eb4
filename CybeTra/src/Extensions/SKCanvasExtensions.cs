using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using CybeTra.Resources;
using SkiaSharp;

namespace CybeTra.Extensions;

public static class SKCanvasExtensions
{
    /// <summary>
    /// Fills the canvas with a vertical gradient from the dark blue drop shadow start colour at the
    /// top to its end colour at the bottom.
    /// </summary>
    public static void DrawDarkBlueColorBottomDropShadow(this SKCanvas canvas, SKImageInfo info)
    {
        canvas.Clear();

        using var paint = new SKPaint
        {
            Shader = SKShader.CreateLinearGradient(
                new SKPoint(0, 0),
                new SKPoint(0, info.Height),
                [
                    ToSKColor(ResourceDictionaries.Colors.DarkBlueColorDropShadowStartColor),
                    ToSKColor(ResourceDictionaries.Colors.DarkBlueColorDropShadowEndColor)
                ],
                SKShaderTileMode.Clamp)
        };

        canvas.DrawRect(info.Rect, paint);
    }

    private static SKColor ToSKColor(Color color) =>
        new SKColor((byte)(color.Red * 255), (byte)(color.Green * 255), (byte)(color.Blue * 255), (byte)(color.Alpha * 255));
}
