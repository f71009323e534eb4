/*
 * Builds, in code, the visual for one weekday header of the seven-day chart: a shadowed frame
 * holding a small label, styled from resources found on the control or the application. Size,
 * corner radius and the tap command bind to the object in
 * nextSevenDaysStandardOperatingProcedures, while label text and command parameter bind to the
 * header item itself.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysStandardOperatingProcedures
    : BaseNextSevenDaysChart
{
    /// <summary>
    /// Each call creates a fresh frame, so no two headers share controls.
    /// </summary>
    internal object LoadHeaderItemTemplate()
    {
        var frame = new Frame
        {
            Margin = (Thickness)FindStaticResource("QuarterDefaultMarginLeft"),
            Padding = new Thickness(0.0),
            HasShadow = true,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            GestureRecognizers =
            {
                new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                }
            },
            Content = new Label
            {
                FontSize = (double)FindStaticResource("ExtraSmallFontSize"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                AutomationId = "HeaderItemLabel"
            }
        };
        frame.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("BrandBlue60PercentOpacity"));
        frame.SetValue(Microsoft.Maui.Controls.Frame.BorderColorProperty, FindStaticResource("MultipleSeriesChartThirdSeriesColor"));
        frame.SetBinding(Microsoft.Maui.Controls.Frame.CornerRadiusProperty, new Binding("WeekdayHeaderCornerRadius", source: this.nextSevenDaysStandardOperatingProcedures));
        // Height and width bind to the same property, so the header stays square.
        frame.SetBinding(VisualElement.HeightRequestProperty, new Binding("WeekdayHeaderHeightWidth", source: this.nextSevenDaysStandardOperatingProcedures));
        frame.SetBinding(VisualElement.WidthRequestProperty, new Binding("WeekdayHeaderHeightWidth", source: this.nextSevenDaysStandardOperatingProcedures));

        // The recognizer was created inline above, so it is read back by index; it is the only one
        // added.
        var tapGestureRecognizer = (TapGestureRecognizer)frame.GestureRecognizers[0];
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DaySelectedCommand", source: this.nextSevenDaysStandardOperatingProcedures));
        // The path "." passes the frame's inherited binding context, the header item itself, as
        // the command parameter.
        tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

        ((Label)frame.Content).SetBinding(Label.TextProperty, new Binding("Description"));
        return frame;
    }

    /// <summary>
    /// Control resources win over application resources. A missing key yields null, and the casts
    /// to Thickness or double above would then throw.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
