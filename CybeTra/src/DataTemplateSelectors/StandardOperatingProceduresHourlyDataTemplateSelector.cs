namespace CybeTra.DataTemplateSelectors;

using Core.Models.StandardOperatingProcedures;
using Microsoft.Maui.Controls;

/// <summary>
/// Picks the template of one hour's cell in the 24-hour procedures grid: a warning icon for hours
/// flagged so, otherwise the hour's value.
/// </summary>
public class StandardOperatingProceduresHourlyDataTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultItemTemplate { get; set; }

    public DataTemplate WarningItemTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return item is HourlyItem { ShowWarningIcon: true } ? WarningItemTemplate : DefaultItemTemplate;
    }
}
