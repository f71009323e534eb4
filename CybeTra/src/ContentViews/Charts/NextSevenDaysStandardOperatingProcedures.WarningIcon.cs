/*
 * Builds a tappable warning image for the chart, sized to the chart's BlockWidth and tinted
 * orange, with colors and the image source looked up by resource key. Tapping it runs the chart's
 * selection command for the item under the icon.
 */
using System;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CybeTra.ContentViews.Charts;

/// <summary>
/// The Next Seven Days Standard Operating Procedures Chart
/// </summary>
public partial class NextSevenDaysStandardOperatingProcedures : BaseNextSevenDaysChart
{
    /// <summary>
    /// Builds the warning icon shown for a standard operating procedure item without data
    /// </summary>
    private CachedImage CreateWarningIcon()
    {
        var tapGestureRecognizer = new TapGestureRecognizer();
        var warningIcon = new CachedImage
        {
            AutomationId = "SOPItemWarningIcon"
        };

        warningIcon.SetValue(VisualElement.BackgroundColorProperty, GetResource("NoSOPDataDarkGreyColor"));
        warningIcon.HorizontalOptions = LayoutOptions.Start;
        warningIcon.SetValue(CachedImage.SourceProperty, GetResource("WarningIcon"));
        // Bound with this chart as source, so the icon's width follows later changes to
        // BlockWidth.
        warningIcon.SetBinding(VisualElement.WidthRequestProperty, new Binding("BlockWidth", source: this));

        var tintTransformation = new TintTransformation
        {
            EnableSolidColor = true,
            HexColor = GetResource("PumpkinOrangeHex") as string
        };
        // A solid-color tint repaints the image's visible pixels in the orange.
        warningIcon.Transformations.Add(tintTransformation);

        // The command comes from the chart's BindingContext, not from the item.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SOPListItemSelectedCommand", source: this));
        // With no source, "." passes the icon's own inherited BindingContext, which is the item.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        tapGestureRecognizer.NumberOfTapsRequired = 1;
        warningIcon.GestureRecognizers.Add(tapGestureRecognizer);

        return warningIcon;
    }

    private object GetResource(string key)
    {
        // A key found in this view's resources wins over the application's; if neither has it,
        // null is returned.
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }
}
