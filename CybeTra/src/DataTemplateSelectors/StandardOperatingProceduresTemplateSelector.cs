namespace CybeTra.DataTemplateSelectors;

using Core.Common;
using Core.Models.StandardOperatingProcedures;
using Microsoft.Maui.Controls;

/// <summary>
/// Picks the template of one day's block in the seven-day procedures grid: the Total column, a day
/// with faulty data (Broken), a day with no hours and no colour to show (Empty), or a plain day.
/// </summary>
public class StandardOperatingProceduresTemplateSelector : DataTemplateSelector
{
    public DataTemplate DefaultItemTemplate { get; set; }

    public DataTemplate EmptyItemTemplate { get; set; }

    public DataTemplate BrokenItemTemplate { get; set; }

    public DataTemplate TotalItemTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is not NextSevenDaysDetailItem detailItem)
        {
            return DefaultItemTemplate;
        }

        if (detailItem.ItemType == StandardOperatingProceduresItemType.Total)
        {
            return TotalItemTemplate;
        }

        if (detailItem.DayHasErrorData)
        {
            return BrokenItemTemplate;
        }

        if (detailItem.Hours < 0 && string.IsNullOrEmpty(detailItem.BackgroundColor))
        {
            return EmptyItemTemplate;
        }

        return DefaultItemTemplate;
    }
}
