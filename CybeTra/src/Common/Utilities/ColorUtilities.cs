/*
 * Turns a colour into a one-brush palette and parses hex colour strings into MAUI colours.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CybeTra.Common.Utilities
{

    public static class ColorUtilities
    {
        public static List<Brush> ColorToPalette(Color color)
        {
            List<Brush> colors = [];

            // A null colour gives an empty palette.
            if (color != null)
            {
                colors.Add(new SolidColorBrush(color));
            }

            return colors;
        }

        public static Color ParseCssColor(string cssColor)
        {
            /// Convert CSS color of type '#'{Red}-{Green}-{Blue}
            /// into XAML color of type #{Opacity}-{Red}-{Green}-{Blue}.
            if (cssColor.StartsWith("#"))
            {
                // Only the '#RRGGBB' and '#RRGGBBAA' lengths are accepted. Any other input,
                // including text without '#', reaches the ArgumentException below.
                if (cssColor.Length == 7 || cssColor.Length == 9)
                {
                    cssColor = cssColor[1..];
                    // byte.Parse throws on non-hex digits, so such input fails with a
                    // FormatException instead of the ArgumentException.
                    byte red = byte.Parse(cssColor[..2], System.Globalization.NumberStyles.HexNumber);
                    byte green = byte.Parse(cssColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
                    byte blue = byte.Parse(cssColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
                    byte alpha = 255; // Default to full opacity if alpha is not specified

                    // After the '#' is removed, a length of 8 means a trailing alpha pair follows.
                    // For example, '#FF000080' gives red 255, green 0, blue 0 and alpha 128.
                    if (cssColor.Length == 8)
                    {
                        alpha = byte.Parse(cssColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
                    }

                    return Color.FromRgba(red, green, blue, alpha);
                }
            }

            throw new ArgumentException("Invalid CSS color format.", nameof(cssColor));
        }
    }
}
