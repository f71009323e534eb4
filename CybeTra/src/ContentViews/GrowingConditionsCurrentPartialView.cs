/*
 * Builds a pull-to-refresh page in code that stacks today's summary and tile, day summaries, a
 * calendar and monthly summaries, with most sections hidden while IsLoadingBottom is true.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CybeTra.Common.Helpers;
using CybeTra.ContentViews.Calendar;
using CybeTra.ContentViews.DayTile;
using CybeTra.Controls;
using Syncfusion.Maui.PullToRefresh;

namespace CybeTra.ContentViews;

public partial class GrowingConditionsCurrentPartialView : BasePartialView
{
    private StackLayout MainStacklayout;

    public GrowingConditionsCurrentPartialView()
    {
        InitializeComponent();
    }

    private void InitializeComponent()
    {
        var gridPadding = new Thickness(10, 15);

        var componentStyle = new Style(typeof(Frame));
        componentStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.PaddingProperty, Value = new Thickness(0) });
        componentStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindAppResource("OneEightyDaysComponentBackgroundColor") });
        componentStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.CornerRadiusProperty, Value = FindAppResource("ComponentCornerRadius") });
        componentStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.IsClippedToBoundsProperty, Value = true });
        componentStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.HasShadowProperty, Value = false });

        var daySummaryItemTemplate = CreateDaySummaryTemplate();
        var monthlySummaryTemplate = CreateMonthlySummaryTemplate();

        Resources = new ResourceDictionary
        {
            { "GridPadding", gridPadding },
            { "ComponentStyle", componentStyle },
            { "DaySummaryItemTemplate", daySummaryItemTemplate },
            { "MonthlySummaryTemplate", monthlySummaryTemplate }
        };

        SetValue(VisualElement.BackgroundColorProperty, FindAppResource("OneEightyDaysPageBackgroundColor"));

        var inverseBoolConverter = (IValueConverter)FindAppResource("InverseBoolConverter");

        var loadingIndicator = new LoadingIndicator();
        loadingIndicator.SetBinding(LoadingIndicator.IsLoadingProperty, new Binding("IsLoadingBottom"));
        loadingIndicator.SetValue(LoadingIndicator.TextProperty, new TranslateExtension { Text = "DefaultLoadingIndicatorText" }.ProvideValue(null));

        var todaySummaryView = new TodaySummaryView();
        todaySummaryView.SetBinding(TodaySummaryView.WeatherSummaryDataSourceProperty, new Binding("TodayWeatherSummary"));
        todaySummaryView.SetBinding(TodaySummaryView.ExpandChartCommandProperty, new Binding("ExpandChartCommand"));
        todaySummaryView.SetValue(TodaySummaryView.ExpandIconVisibleProperty, true);

        var dayTileView = new DayTileView();
        Grid.SetRow(dayTileView, 1);
        dayTileView.SetBinding(DayTileView.DataSourceProperty, new Binding("TileComponentModel"));
        dayTileView.SetBinding(DayTileView.EditCommandProperty, new Binding("EditTileConfigCommand"));

        var todayGrid = new Grid
        {
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        todayGrid.Children.Add(todaySummaryView);
        todayGrid.Children.Add(dayTileView);

        var todayFrame = new Frame
        {
            Style = componentStyle,
            Content = todayGrid
        };
        Grid.SetRow(todayFrame, 1);

        var daySummaryLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            HorizontalItemSpacing = (double)FindAppResource("DaySummaryTileMarginSpacing"),
            Span = 2
        };

        var daySummaryCollectionView = new CollectionView
        {
            AutomationId = "TommorrowNextDayTilesCollectionView",
            ItemTemplate = daySummaryItemTemplate,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            HeightRequest = (double)FindAppResource("DaySummaryCollectionViewHeight"),
            ItemsLayout = daySummaryLayout
        };
        Grid.SetRow(daySummaryCollectionView, 2);
        daySummaryCollectionView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingBottom", converter: inverseBoolConverter));
        daySummaryCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DaySummaryList", BindingMode.OneWay));

        var calendarView = new CalendarView();
        calendarView.SetBinding(CalendarView.CalendarDataProperty, new Binding("CalendarData"));
        calendarView.SetBinding(CalendarView.InfoCommandProperty, new Binding("CalendarInfoCommand"));
        calendarView.SetBinding(CalendarView.ViewModeCommandProperty, new Binding("SwitchCalendarModeCommand"));
        calendarView.SetBinding(CalendarView.TitleProperty, new Binding("CalendarTitle"));
        calendarView.SetBinding(CalendarView.ModeButtonTitleProperty, new Binding("CalendarModeButtonTitle"));

        var calendarFrame = new Frame
        {
            Style = componentStyle,
            Content = calendarView
        };
        Grid.SetRow(calendarFrame, 3);
        calendarFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingBottom", converter: inverseBoolConverter));

        MainStacklayout = new StackLayout { StyleId = "MainStacklayout" };
        Grid.SetRow(MainStacklayout, 4);
        MainStacklayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoadingBottom", converter: inverseBoolConverter));
        MainStacklayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("MonthlySummaryList"));
        BindableLayout.SetItemTemplate(MainStacklayout, monthlySummaryTemplate);

        var contentGrid = new Grid
        {
            Padding = gridPadding,
            RowSpacing = (double)FindAppResource("OneEightyDayComponentSpacing"),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        contentGrid.Children.Add(loadingIndicator);
        contentGrid.Children.Add(todayFrame);
        contentGrid.Children.Add(daySummaryCollectionView);
        contentGrid.Children.Add(calendarFrame);
        contentGrid.Children.Add(MainStacklayout);

        var scrollView = new ScrollView
        {
            AutomationId = "180DaysScrollView",
            Content = contentGrid
        };
        scrollView.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsLoadingBottom", converter: inverseBoolConverter));

        var chartsLoadingIndicator = new ChartsLoadingIndicator
        {
            Style = (Style)FindAppResource("ChartsLoadingIndicatorStyle")
        };

        var pullableGrid = new Grid();
        pullableGrid.Children.Add(scrollView);
        pullableGrid.Children.Add(chartsLoadingIndicator);

        var pullToRefresh = new SfPullToRefresh
        {
            AutomationId = "180DaysPullToRefresh",
            Style = (Style)FindAppResource("DefaultPullToRefreshStyle"),
            TransitionMode = PullToRefreshTransitionType.Push,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            PullableContent = pullableGrid
        };
        pullToRefresh.SetBinding(SfPullToRefresh.IsRefreshingProperty, new Binding("IsRefreshing", BindingMode.TwoWay));
        pullToRefresh.SetBinding(SfPullToRefresh.RefreshCommandProperty, new Binding("RefreshChartDataCommand", BindingMode.OneTime));

        Content = pullToRefresh;
    }

    /// <summary>
    /// Reads application-wide resources, so every key used above must exist there before this view
    /// is constructed.
    /// </summary>
    private static object FindAppResource(string key) => Application.Current.Resources[key];
}
