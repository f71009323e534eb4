using Microsoft.Maui.Controls;
namespace CybeTra.ContentViews.Calendar;

using System.Windows.Input;

public partial class CalendarForecastView : ContentView
{
    // Using a BindableProperty as the backing store for Next14DaysForecastTime.  This enables animation, styling, binding, etc.
    public static readonly BindableProperty Next14DaysForecastTimeProperty =
        BindableProperty.Create(
            nameof(Next14DaysForecastTime),
            typeof(string),
            typeof(CalendarForecastView),
            null,
            propertyChanged: null);

    // Using a BindableProperty as the backing store for SeasonalForecastTime.  This enables animation, styling, binding, etc.
    public static readonly BindableProperty SeasonalForecastTimeProperty =
        BindableProperty.Create(
            nameof(SeasonalForecastTime),
            typeof(string),
            typeof(CalendarForecastView),
            null,
            propertyChanged: null);

    // Using a BindableProperty as the backing store for the "Help" link command
    public static readonly BindableProperty SupportLinkCommandProperty =
        BindableProperty.Create(
            nameof(SupportLinkCommand),
            typeof(ICommand),
            typeof(CalendarForecastView),
            null,
            propertyChanged: null);

    // Using a BindableProperty as the backing store for CloseCommand
    public static readonly BindableProperty CloseCommandProperty =
        BindableProperty.Create(
            nameof(CloseCommand),
            typeof(ICommand),
            typeof(CalendarForecastView),
            null,
            propertyChanged: null);

    /// <summary>
    /// Shown under the 14-day-issued label after a line break; default is null, so nothing appears
    /// until a value is bound.
    /// </summary>
    public string Next14DaysForecastTime
    {
        get => (string)GetValue(Next14DaysForecastTimeProperty);
        set => SetValue(Next14DaysForecastTimeProperty, value);
    }

    /// <summary>
    /// Shown under the seasonal-issued label after a line break; null leaves that span empty, so
    /// callers should pass a preformatted string.
    /// </summary>
    public string SeasonalForecastTime
    {
        get => (string)GetValue(SeasonalForecastTimeProperty);
        set => SetValue(SeasonalForecastTimeProperty, value);
    }

    /// <summary>
    /// Bound to both the hyperlink span and its whole label, so a tap on either runs it; null makes
    /// the tap do nothing.
    /// </summary>
    public ICommand SupportLinkCommand
    {
        get => (ICommand)GetValue(SupportLinkCommandProperty);
        set => SetValue(SupportLinkCommandProperty, value);
    }

    /// <summary>
    /// Run by tapping the clear icon; the view does not close itself, so the host must supply this.
    /// </summary>
    public ICommand CloseCommand
    {
        get => (ICommand)GetValue(CloseCommandProperty);
        set => SetValue(CloseCommandProperty, value);
    }

    /// <summary>
    /// The XAML sets the frame's binding context to this view, so the spans bind to these
    /// properties rather than the inherited context.
    /// </summary>
    public CalendarForecastView()
    {
        this.InitializeComponent();
    }
}
