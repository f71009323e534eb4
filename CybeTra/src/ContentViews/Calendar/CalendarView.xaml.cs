/*
 * Builds a weather calendar widget in code: a title row with an info button and a tappable mode
 * label, a row of weekday names, a seven-column grid of day cells, a summary of minimum and
 * maximum temperature and rain sum, and a long-term average row. The root grid's BindingContext is
 * the view itself, so paths such as "CalendarData.RainSum" resolve against the bindable properties
 * declared here. Resources come from a local dictionary first, then from application resources.
 */
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Common.Helpers;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using CybeTra.Core.Models;

namespace CybeTra.ContentViews.Calendar;

public partial class CalendarView : ContentView
{
    /// <summary>
    /// Source of every "CalendarData." binding: the day items, temperatures, rain values, units and
    /// long-term averages. It has no default, so it starts as null.
    /// </summary>
    public static readonly BindableProperty CalendarDataProperty = BindableProperty.Create(nameof(CalendarData), typeof(CalendarComponentModel), typeof(CalendarView));

    public static readonly BindableProperty InfoCommandProperty = BindableProperty.Create(nameof(InfoCommand), typeof(ICommand), typeof(CalendarView));

    public static readonly BindableProperty ViewModeCommandProperty = BindableProperty.Create(nameof(ViewModeCommand), typeof(ICommand), typeof(CalendarView));

    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CalendarView));

    public static readonly BindableProperty ModeButtonTitleProperty = BindableProperty.Create(nameof(ModeButtonTitle), typeof(string), typeof(CalendarView));

    /// <summary>
    /// Set to this during construction and used as the explicit binding source of the main grid.
    /// </summary>
    private CalendarView Root;
    private CollectionView daysCollectionView;

    public CalendarView()
    {
        InitializeComponent();
    }

    public CalendarComponentModel CalendarData
    {
        get => (CalendarComponentModel)GetValue(CalendarDataProperty);
        set => SetValue(CalendarDataProperty, value);
    }

    public ICommand InfoCommand
    {
        get => (ICommand)GetValue(InfoCommandProperty);
        set => SetValue(InfoCommandProperty, value);
    }

    public ICommand ViewModeCommand
    {
        get => (ICommand)GetValue(ViewModeCommandProperty);
        set => SetValue(ViewModeCommandProperty, value);
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string ModeButtonTitle
    {
        get => (string)GetValue(ModeButtonTitleProperty);
        set => SetValue(ModeButtonTitleProperty, value);
    }

    /// <summary>
    /// Short day names, Monday first, matching the calendar's Monday-to-Sunday weeks.
    /// </summary>
    public IList<string> DaysList { get; } = Enumerable.Range(1, 7)
        .Select(day => CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedDayName((DayOfWeek)(day % 7)))
        .ToList();

    /// <summary>
    /// A throwaway ContentView owns the resource dictionary. Styles and templates are added to it
    /// before they are read back by key, so this order must be kept. The selector, for example,
    /// fetches both templates through FindResource and would throw if they were registered later.
    /// </summary>
    private void InitializeComponent()
    {
        var container = new ContentView();
        var resources = container.Resources;

        Root = this;

        var next28LabelStyle = new Style(typeof(Label));
        next28LabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindResource(resources, "BoldFontFamily") });
        next28LabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
        resources.Add("Next28LabelStyle", next28LabelStyle);

        var modeLabelStyle = new Style(typeof(Label));
        modeLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = FindResource(resources, "WidgetPrimaryColor") });
        modeLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
        modeLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
        modeLabelStyle.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Underline });
        resources.Add("ModeLabelStyle", modeLabelStyle);

        resources.Add("TempAndRainCalendarTemplate", new DataTemplate(LoadDataTemplate));
        resources.Add("RainCalendarTemplate", new DataTemplate(LoadRainCalendarTemplate));

        var calendarTemplateSelector = new CalendarDataTemplateSelector
        {
            TempAndRainCalendarItem = (DataTemplate)FindResource(resources, "TempAndRainCalendarTemplate"),
            RainCalendarItem = (DataTemplate)FindResource(resources, "RainCalendarTemplate")
        };
        resources.Add("CalendarTemplateSelector", calendarTemplateSelector);

        var mainGrid = new Grid();
        mainGrid.SetBinding(BindingContextProperty, new Binding { Source = Root });
        ApplyValue(mainGrid, Microsoft.Maui.Controls.Layout.PaddingProperty, FindResource(resources, "CalendarViewPadding"));
        ApplyValue(mainGrid, VisualElement.BackgroundColorProperty, FindResource(resources, "OneEightyDaysComponentBackgroundColor"));
        mainGrid.RowSpacing = 8d;
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(35d)));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(20d)));
        var calendarRow = new RowDefinition();
        ApplyValue(calendarRow, RowDefinition.HeightProperty, FindResource(resources, "CalendarCollectionHeightAndroid"));
        mainGrid.RowDefinitions.Add(calendarRow);
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(28d)));
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(28d)));

        var titleLayout = new StackLayout
        {
            Spacing = 0d,
            Orientation = StackOrientation.Horizontal
        };
        ApplyValue(titleLayout, View.MarginProperty, FindResource(resources, "CalendarViewTitleMargin"));

        var titleLabel = new Label { AutomationId = "Title" };
        titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
        ApplyValue(titleLabel, VisualElement.StyleProperty, FindResource(resources, "Next28LabelStyle"));
        titleLayout.Children.Add(titleLabel);

        var infoButton = new Button { AutomationId = "InfoButton" };
        ApplyValue(infoButton, Button.ImageSourceProperty, FindResource(resources, "CalendarForecastInfoIcon"));
        infoButton.SetBinding(Button.CommandProperty, new Binding("InfoCommand"));
        infoButton.VerticalOptions = LayoutOptions.Center;
        infoButton.WidthRequest = 40d;
        infoButton.Padding = new Thickness(0d, 0d, 0d, 10d);
        titleLayout.Children.Add(infoButton);
        mainGrid.Children.Add(titleLayout);

        var modeLabel = new Label { AutomationId = "ModeButtonTitle" };
        Grid.SetColumn(modeLabel, 1);
        ApplyValue(modeLabel, View.MarginProperty, FindResource(resources, "CalendarViewTitleMargin"));
        modeLabel.SetBinding(Label.TextProperty, new Binding("ModeButtonTitle"));
        ApplyValue(modeLabel, VisualElement.StyleProperty, FindResource(resources, "ModeLabelStyle"));
        modeLabel.TextDecorations = TextDecorations.Underline;
        var modeTap = new TapGestureRecognizer();
        modeTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ViewModeCommand"));
        modeLabel.GestureRecognizers.Add(modeTap);
        mainGrid.Children.Add(modeLabel);

        daysCollectionView = new CollectionView { AutomationId = "DaysCollectionView" };
        Grid.SetRow(daysCollectionView, 1);
        Grid.SetColumnSpan(daysCollectionView, 2);
        daysCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("DaysList"));
        daysCollectionView.ItemTemplate = new DataTemplate(LoadDayNameTemplate);
        daysCollectionView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            Span = 7,
            HorizontalItemSpacing = 6d
        };
        mainGrid.Children.Add(daysCollectionView);

        var calendarItemCollectionView = new CollectionView { AutomationId = "CalendarItemCollectionView" };
        Grid.SetRow(calendarItemCollectionView, 2);
        Grid.SetColumnSpan(calendarItemCollectionView, 2);
        calendarItemCollectionView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("CalendarData.CalendarItems"));
        ApplyValue(calendarItemCollectionView, ItemsView.ItemTemplateProperty, FindResource(resources, "CalendarTemplateSelector"));
        calendarItemCollectionView.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        calendarItemCollectionView.InputTransparent = true;
        calendarItemCollectionView.ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
        {
            Span = 7,
            VerticalItemSpacing = 10d,
            HorizontalItemSpacing = 5d
        };
        mainGrid.Children.Add(calendarItemCollectionView);

        var summaryGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star))
        };
        Grid.SetRow(summaryGrid, 3);
        Grid.SetColumnSpan(summaryGrid, 2);

        var summaryLabel = new Label { Text = "28 Day Summary" };
        ApplyValue(summaryLabel, VisualElement.StyleProperty, FindResource(resources, "StandardBoldTextStyle"));
        summaryLabel.VerticalTextAlignment = TextAlignment.Center;
        summaryGrid.Children.Add(summaryLabel);

        var summaryValues = new HorizontalStackLayout();
        Grid.SetColumn(summaryValues, 1);
        summaryValues.HorizontalOptions = LayoutOptions.EndAndExpand;

        var temperatureImage = new CachedImage();
        ApplyValue(temperatureImage, CachedImage.SourceProperty, FindResource(resources, "TemperatureIcon"));
        temperatureImage.HeightRequest = 20d;
        temperatureImage.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#A7A7B2" });
        summaryValues.Children.Add(temperatureImage);

        var minTemperatureView = new TemperatureThresholdView { Margin = new Thickness(5d, 0d, 4d, 0d) };
        minTemperatureView.SetBinding(TemperatureThresholdView.TemperatureProperty, new Binding("CalendarData.MinimumTemp"));
        minTemperatureView.SetBinding(TemperatureThresholdView.TemperatureUnitProperty, new Binding("CalendarData.TempUnit"));
        minTemperatureView.SetBinding(TemperatureThresholdView.ThresholdFlagProperty, new Binding("CalendarData.IsMinTempThresholdReached"));
        ApplyValue(minTemperatureView, TemperatureThresholdView.ForegroundColorProperty, FindResource(resources, "MinTempThresholdForeground"));
        ApplyValue(minTemperatureView, TemperatureThresholdView.FilledColorProperty, FindResource(resources, "MinTempThresholdBackground"));
        summaryValues.Children.Add(minTemperatureView);

        var separatorLabel = new Label();
        ApplyValue(separatorLabel, VisualElement.StyleProperty, FindResource(resources, "BaseBoldContentTextStyle"));
        ApplyValue(separatorLabel, Label.TextColorProperty, FindResource(resources, "White"));
        separatorLabel.VerticalOptions = LayoutOptions.Center;
        separatorLabel.Text = "-";
        summaryValues.Children.Add(separatorLabel);

        var maxTemperatureView = new TemperatureThresholdView { Margin = new Thickness(4d, 0d, 10d, 0d) };
        maxTemperatureView.SetBinding(TemperatureThresholdView.TemperatureProperty, new Binding("CalendarData.MaximunTemp"));
        maxTemperatureView.SetBinding(TemperatureThresholdView.TemperatureUnitProperty, new Binding("CalendarData.TempUnit"));
        maxTemperatureView.SetBinding(TemperatureThresholdView.ThresholdFlagProperty, new Binding("CalendarData.IsMaxTempThresholdReached"));
        ApplyValue(maxTemperatureView, TemperatureThresholdView.ForegroundColorProperty, FindResource(resources, "MaxTempThresholdForeground"));
        ApplyValue(maxTemperatureView, TemperatureThresholdView.FilledColorProperty, FindResource(resources, "MaxTempThresholdBackground"));
        summaryValues.Children.Add(maxTemperatureView);

        var rainfallImage = new CachedImage { Margin = new Thickness(0d, 0d, 5d, 0d) };
        ApplyValue(rainfallImage, CachedImage.SourceProperty, FindResource(resources, "RainfallIcon"));
        rainfallImage.HeightRequest = 20d;
        rainfallImage.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#A7A7B2" });
        summaryValues.Children.Add(rainfallImage);

        var rainSumView = new RainfallThresholdView();
        rainSumView.SetValue(RainfallThresholdView.IsProvisionedProperty, true);
        rainSumView.SetBinding(RainfallThresholdView.RainValueProperty, new Binding("CalendarData.RainSum"));
        rainSumView.SetBinding(RainfallThresholdView.RainUnitProperty, new Binding("CalendarData.RainUnit"));
        rainSumView.SetValue(RainfallThresholdView.ThresholdFlagProperty, true);
        ApplyValue(rainSumView, RainfallThresholdView.ForegroundColorProperty, FindResource(resources, "White"));
        ApplyValue(rainSumView, RainfallThresholdView.FilledColorProperty, FindResource(resources, "MaxRainThresholdBackground"));
        summaryValues.Children.Add(rainSumView);

        summaryGrid.Children.Add(summaryValues);
        mainGrid.Children.Add(summaryGrid);

        var divider = new BoxView();
        Grid.SetRow(divider, 4);
        Grid.SetColumnSpan(divider, 2);
        ApplyValue(divider, VisualElement.BackgroundColorProperty, FindResource(resources, "ChartGrayColor"));
        divider.HeightRequest = 1d;
        mainGrid.Children.Add(divider);

        var longTermGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto))
        };
        Grid.SetRow(longTermGrid, 5);
        Grid.SetColumnSpan(longTermGrid, 2);

        var longTermLabel = new Label { VerticalOptions = LayoutOptions.Center };
        ApplyValue(longTermLabel, Label.TextProperty, Translate("LongTermAvgLabel"));
        ApplyValue(longTermLabel, Label.TextColorProperty, FindResource(resources, "LabelGrayColor"));
        longTermGrid.Children.Add(longTermLabel);

        var longTermTemperatureLabel = new Label();
        Grid.SetColumn(longTermTemperatureLabel, 1);
        longTermTemperatureLabel.VerticalOptions = LayoutOptions.Center;
        longTermTemperatureLabel.HorizontalTextAlignment = TextAlignment.Center;
        ApplyValue(longTermTemperatureLabel, Label.TextColorProperty, FindResource(resources, "LabelGrayColor"));
        longTermTemperatureLabel.MaxLines = 1;

        var formattedText = new FormattedString();
        var minSpan = new Span();
        ApplyValue(minSpan, Span.TextProperty, Translate("Min"));
        formattedText.Spans.Add(minSpan);
        formattedText.Spans.Add(new Span { Text = " - " });
        var maxSpan = new Span();
        ApplyValue(maxSpan, Span.TextProperty, Translate("Max"));
        formattedText.Spans.Add(maxSpan);
        formattedText.Spans.Add(new Span { Text = "  " });
        var longTermValueSpan = new Span();
        longTermValueSpan.SetBinding(Span.TextProperty, new Binding("CalendarData.LongTermAvgMinMaxTemp"));
        ApplyValue(longTermValueSpan, Span.StyleProperty, FindResource(resources, "StandardBoldTextStyle"));
        formattedText.Spans.Add(longTermValueSpan);
        longTermTemperatureLabel.FormattedText = formattedText;
        longTermGrid.Children.Add(longTermTemperatureLabel);

        var longTermRainView = new RainfallThresholdView();
        Grid.SetColumn(longTermRainView, 2);
        longTermRainView.SetValue(RainfallThresholdView.IsProvisionedProperty, true);
        longTermRainView.SetBinding(RainfallThresholdView.RainValueProperty, new Binding("CalendarData.LongTermAvgRainSum"));
        longTermRainView.SetBinding(RainfallThresholdView.RainUnitProperty, new Binding("CalendarData.RainUnit"));
        longTermRainView.SetValue(RainfallThresholdView.ThresholdFlagProperty, true);
        ApplyValue(longTermRainView, RainfallThresholdView.ForegroundColorProperty, FindResource(resources, "LabelGrayColor"));
        ApplyValue(longTermRainView, RainfallThresholdView.FilledColorProperty, FindResource(resources, "ChartGrayColor"));
        longTermGrid.Children.Add(longTermRainView);

        mainGrid.Children.Add(longTermGrid);

        container.Content = mainGrid;
        Content = container;
    }

    /// <summary>
    /// Rain-only cell: the date and the expected rain range.
    /// </summary>
    private object LoadRainCalendarTemplate()
    {
        var dateLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        dateLabel.SetBinding(Label.TextProperty, new Binding(nameof(CalendarModel.FormattedDate)));

        var rainLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        rainLabel.SetBinding(Label.TextProperty, new Binding(nameof(CalendarModel.RainRange)));

        // Each cell's binding context is one item of CalendarData.CalendarItems, and the cell
        // shows its date above its rain range.
        return new VerticalStackLayout { Children = { dateLabel, rainLabel } };
    }

    private object LoadDayNameTemplate()
    {
        var dayNameLabel = new Label { HorizontalTextAlignment = TextAlignment.Center };
        // The "." path binds to the item itself, which is a day-name string from DaysList.
        dayNameLabel.SetBinding(Label.TextProperty, new Binding("."));
        return dayNameLabel;
    }

    private static object FindResource(ResourceDictionary resources, string key)
    {
        // Keys in the local dictionary win over application-wide keys that have the same name.
        if (resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        // A missing key throws during construction, so a misspelled key fails as soon as the view
        // is created.
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }

    private static object Translate(string key)
    {
        return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }

    private static void ApplyValue(BindableObject target, BindableProperty property, object value)
    {
        // When a resource is a binding, it is attached as a binding rather than stored as a fixed
        // value.
        if (value is BindingBase binding)
            target.SetBinding(property, binding);
        else
            target.SetValue(property, value);
    }
}
