/*
 * Provides two XAML markup extensions. One resolves its Text through TranslateService.GetResource,
 * and the other wraps one colour in a brush list usable as a palette. A missing Text gives an
 * empty string and a missing colour an empty list.
 */
using CybeTra.Services;

using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CybeTra.Common.Helpers
{
    /// <summary>
    /// ContentProperty lets XAML pass the resource key as element content instead of setting Text
    /// by name.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        #region Public Properties

        public string? Text
        {
            get;
            set;
        }

        #endregion

        #region MarkupExtension Implementation

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }
            else
            {
                return TranslateService.GetResource(Text);
            }
        }

        #endregion
    }

    [ContentProperty(nameof(SeriesColor))]
    public class ColorExtension : IMarkupExtension
    {
        #region Public Properties

        public Color SeriesColor
        {
            get;set;
        }
        #endregion

        #region MarkupExtension Implementation

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            List<Brush> colors = [];

            // An unset colour gives an empty list rather than a list holding a null brush.
            if (SeriesColor != null)
            {
                colors.Add(new SolidColorBrush(SeriesColor));
            }

            return colors;
        }
        #endregion
    }
}
