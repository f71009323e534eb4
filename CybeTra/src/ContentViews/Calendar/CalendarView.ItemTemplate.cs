/*
 * Returns a new TempAndRainCalendarItem on every call, as CalendarView's item template content.
 */
using Microsoft.Maui.Controls;

namespace CybeTra.ContentViews.Calendar;

public partial class CalendarView : ContentView
{
    private object LoadDataTemplate()
    {
        return new TempAndRainCalendarItem();
    }
}
