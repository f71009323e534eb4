/*
 * Chooses a calendar cell template per item: invalid items get an empty layout, RainAndTemp items
 * get TempAndRainCalendarItem, and every other mode gets RainCalendarItem.
 */
using Microsoft.Maui.Controls;
using CybeTra.Core.Common;
using CybeTra.Core.Models;
 
namespace CybeTra.ContentViews.Calendar;

public class CalendarDataTemplateSelector: DataTemplateSelector
{
    public DataTemplate TempAndRainCalendarItem { get; set; }
    public DataTemplate RainCalendarItem { get; set; }
    
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // A direct cast, so an item that is not a CalendarModel throws InvalidCastException.
        var calendarItem = (CalendarModel)item;

        if (!calendarItem.IsValidItem)
        {
            // A new empty-layout template is built on each call for an invalid item.
            return new DataTemplate(() =>
            {
                return new StackLayout();
            });
        }

        // Every mode other than RainAndTemp, including any added later, gets the rain-only cell.
        if (!calendarItem.ViewMode.Equals(CalendarViewMode.RainAndTemp))
        {
            return RainCalendarItem;
        }
    
        return TempAndRainCalendarItem;
    }
}
