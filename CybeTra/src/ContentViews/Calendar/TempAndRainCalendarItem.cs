using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CybeTra.Core.Models;

namespace CybeTra.ContentViews.Calendar;

/// <summary>
/// Calendar cell of the temperature-and-rain mode (binding context: a CalendarModel): the date,
/// the day's maximum and minimum temperature and the expected rain range.
/// </summary>
public class TempAndRainCalendarItem : ContentView
{
    public TempAndRainCalendarItem()
    {
        var dateLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(CalendarModel.FormattedDate)));

        var maxTemperatureLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        maxTemperatureLabel.SetBinding(Label.TextProperty, new Binding(nameof(CalendarModel.UpperValue)));

        var minTemperatureLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        minTemperatureLabel.SetBinding(Label.TextProperty, new Binding(nameof(CalendarModel.LowerValue)));

        var rainLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        rainLabel.SetBinding(Label.TextProperty, new Binding(nameof(CalendarModel.RainRange)));

        Content = new VerticalStackLayout
        {
            Children = { dateLabel, maxTemperatureLabel, minTemperatureLabel, rainLabel }
        };
    }
}
