/*
 * Builds, in code, the label for one standard operating procedure entry in a seven-day chart. Its
 * colour, text and automation id bind to the entry itself, its size binds to the chart's block
 * dimensions, and a single tap runs a command from the chart's binding context. Converters are
 * looked up by resource key, first on this view and then on the application.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using CybeTra.Core.ViewModels.Recommendations;

namespace CybeTra.ContentViews.Charts;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NextSevenDaysStandardOperatingProcedures : BaseNextSevenDaysChart
{
    private View LoadStandardOperatingProcedureItem()
    {
        var tapGestureRecognizer = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1
        };
        // Using this view as the source reaches the chart's view model rather than the entry,
        // while the "." parameter passes the tapped entry itself.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty,
            new Binding("BindingContext.SOPListItemSelectedCommand", source: this));
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty,
            new Binding("."));

        var label = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center
        };
        // The entry's BackgroundColor value is formatted into the "SOPItemLabel_{0}" pattern to
        // form the automation id.
        label.SetBinding(AutomationIdProperty,
            new Binding("BackgroundColor", stringFormat: "SOPItemLabel_{0}"));
        label.SetBinding(BackgroundColorProperty,
            new Binding("BackgroundColor", converter: FindConverter("StandardOperatingProceduresColorConverter")));
        label.SetBinding(HeightRequestProperty,
            new Binding("BlockHeight", source: this));
        label.SetBinding(Label.TextProperty,
            new Binding("Hours", converter: FindConverter("StandardOperatingProceduresHoursConverter")));
        label.SetBinding(WidthRequestProperty,
            new Binding("BlockWidth", source: this));
        label.GestureRecognizers.Add(tapGestureRecognizer);

        return label;
    }

    /// <summary>
    /// Returns null when neither dictionary has the key or the resource is not a converter, and a
    /// binding with a null converter uses the raw value.
    /// </summary>
    private IValueConverter FindConverter(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value as IValueConverter;
        }

        if (Application.Current?.Resources.TryGetValue(key, out value) == true)
        {
            return value as IValueConverter;
        }

        return null;
    }
}
