/*
 * Code-behind page deriving from BasePopupPage; its constructor only builds the XAML-declared
 * layout.
 */
using Microsoft.Maui.Controls;

namespace CybeTra.Views.Calendar;

public partial class CalendarForecastPage : BasePopupPage
{
    public CalendarForecastPage()
    {
        // Builds the controls declared in this page's paired XAML markup.
        InitializeComponent();
    }
}
