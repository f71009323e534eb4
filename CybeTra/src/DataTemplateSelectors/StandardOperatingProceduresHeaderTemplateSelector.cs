namespace CybeTra.DataTemplateSelectors;

using Core.Common;
using Core.Models.StandardOperatingProcedures;
using Microsoft.Maui.Controls;

/// <summary>
/// Picks the header template of the seven-day procedures grid: the Total column's or a day's.
/// </summary>
public class StandardOperatingProceduresHeaderTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultHeaderTemplate { get; set; }

    public DataTemplate TotalHeaderTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        return item is NextSevenDaysHeaderItem { ItemType: StandardOperatingProceduresItemType.Total }
            ? TotalHeaderTemplate
            : DefaultHeaderTemplate;
    }
}
