/*
 * Builds the template for a horizontal row of available hours, bound to the item's
 * TodayAndNextSevenDaysAvailableHours, drawn through a selector found by key, sized by the chart's
 * BlockHeight.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CybeTra.Core.Models.StandardOperatingProcedures;

namespace CybeTra.ContentViews.Charts;

public partial class NextSevenDaysStandardOperatingProcedures: BaseNextSevenDaysChart
{
    private DataTemplate CreateAvailableHoursTemplate()
    {
        return new DataTemplate(() =>
        {
            var hoursLayout = new StackLayout
            {
                Margin = new Thickness(0, 5),
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0.5
            };

            BindableLayout.SetItemTemplateSelector(hoursLayout, FindTemplateSelector("standardOperatingProceduresTemplateSelector"));
            hoursLayout.SetBinding(BindableLayout.ItemsSourceProperty, nameof(StandardOperatingProceduresItem.TodayAndNextSevenDaysAvailableHours));
            // The source is this chart, not the item, so every row's height follows BlockHeight.
            hoursLayout.SetBinding(VisualElement.HeightRequestProperty, new Binding("BlockHeight", source: this));

            return hoursLayout;
        });
    }

    /// <summary>
    /// Searches this view's Resources before the application's; a match that is not a
    /// DataTemplateSelector returns null at once, and null also comes back when neither holds the
    /// key.
    /// </summary>
    private DataTemplateSelector FindTemplateSelector(string key)
    {
        if (Resources.TryGetValue(key, out var resource))
        {
            return resource as DataTemplateSelector;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out resource))
        {
            return resource as DataTemplateSelector;
        }

        return null;
    }
}
