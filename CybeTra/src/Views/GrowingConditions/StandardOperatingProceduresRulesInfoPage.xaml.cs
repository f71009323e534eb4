/*
 * Builds a popup page in code. It shows a header with an info icon, a scrolling list of detail
 * items and a close button, all bound to the binding context's Header, SubHeader, Details,
 * ClosePopupCommand and DataAvailabilityState. Triggers on DataAvailabilityState keep a loading
 * indicator visible while loading, then hide it and reveal the close button once data is
 * available.
 */
using System.Collections.Generic;
using FFImageLoading.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CybeTra.Common.Helpers;
using CybeTra.Core.Models;
using CybeTra.Core.Common.VisualStates.Locations;
using CybeTra.Effects;

namespace CybeTra.Views.GrowingConditions;

public partial class StandardOperatingProceduresRulesInfoPage : BaseContentPage
{
    private StandardOperatingProceduresRulesInfoPage Root;
    private StackLayout MainStacklayout;

    public StandardOperatingProceduresRulesInfoPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The list template must be added to Resources before MainStacklayout looks it up, because
    /// GetStaticResource throws when a key is missing.
    /// </summary>
    private void InitializeComponent()
    {
        Root = this;
        AutomationId = "StandardOperatingProceduresRulesInfoPage";
        AutomationProperties.SetIsInAccessibleTree(this, false);

        Resources.Add("ListViewTemplate", new DataTemplate(LoadListViewTemplate));

        var mainFrame = new Frame
        {
            AutomationId = "MainFrame",
            Style = (Style)GetStaticResource("PopupContainerStyle"),
            VerticalOptions = LayoutOptions.Center
        };
        AutomationProperties.SetIsInAccessibleTree(mainFrame, false);
        mainFrame.Effects.Add(new FrameCornerRadiusEffect());

        var mainGrid = new Grid
        {
            AutomationId = "MainGrid",
            RowSpacing = 0
        };
        AutomationProperties.SetIsInAccessibleTree(mainGrid, false);
        mainGrid.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("PopupBackgroundColor"));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(100)));
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        var headerGrid = new Grid
        {
            Margin = (Thickness)GetStaticResource("DefaultMarginLeftTopRight"),
            Padding = (Thickness)GetStaticResource("QuarterDefaultMarginBottom"),
            AutomationId = "ChartPopupHeaderGrid",
            ColumnSpacing = 8,
            Style = (Style)GetStaticResource("ChartPopupHeaderStyle")
        };
        AutomationProperties.SetIsInAccessibleTree(headerGrid, false);
        headerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        headerGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        headerGrid.ColumnDefinitions.Add(new ColumnDefinition());

        var infoIcon = new CachedImage
        {
            AutomationId = "InfoIconCachedImage",
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(infoIcon, 0);
        AutomationProperties.SetIsInAccessibleTree(infoIcon, false);
        infoIcon.SetValue(CachedImage.SourceProperty, GetStaticResource("InfoIcon"));
        infoIcon.Style = (Style)GetStaticResource("ExpandIconStyle");
        var emptyHeaderTrigger = new DataTrigger(typeof(CachedImage))
        {
            Binding = new Binding("Header"),
            Value = ""
        };
        emptyHeaderTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        infoIcon.Triggers.Add(emptyHeaderTrigger);
        headerGrid.Children.Add(infoIcon);

        var headerLabel = new Label
        {
            AutomationId = "HeaderLabel"
        };
        Grid.SetColumn(headerLabel, 1);
        headerLabel.SetValue(Label.FontFamilyProperty, GetStaticResource("BoldFontFamily"));
        headerLabel.FontSize = (double)GetStaticResource("HeaderFontSize");
        headerLabel.HorizontalOptions = LayoutOptions.Start;
        headerLabel.SetBinding(Label.TextProperty, new Binding("Header", BindingMode.OneWay));
        headerGrid.Children.Add(headerLabel);

        var subHeaderLabel = new Label
        {
            AutomationId = "SubHeaderLabel",
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetRow(subHeaderLabel, 1);
        Grid.SetColumn(subHeaderLabel, 1);
        subHeaderLabel.SetBinding(Label.TextProperty, new Binding("SubHeader", BindingMode.OneWay));
        headerGrid.Children.Add(subHeaderLabel);

        mainGrid.Children.Add(headerGrid);

        var scrollView = new ScrollView
        {
            Padding = new Thickness(8, 0, 0, 0)
        };
        Grid.SetRow(scrollView, 1);

        MainStacklayout = new StackLayout();
        MainStacklayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Details"));
        BindableLayout.SetItemTemplate(MainStacklayout, (DataTemplate)GetStaticResource("ListViewTemplate"));
        scrollView.Content = MainStacklayout;
        mainGrid.Children.Add(scrollView);

        var closeButton = new Button
        {
            IsVisible = false
        };
        Grid.SetRow(closeButton, 2);
        closeButton.SetBinding(Button.CommandProperty, new Binding("ClosePopupCommand"));
        closeButton.Style = (Style)GetStaticResource("ChartClosePopupButtonStyle");
        closeButton.SetValue(Button.TextProperty, new TranslateExtension { Text = "PopupChartCloseButtonLabel" }.ProvideValue(null));
        var closeButtonTrigger = new DataTrigger(typeof(Button))
        {
            Binding = new Binding("DataAvailabilityState", BindingMode.OneWay),
            Value = DataAvailability.Available
        };
        closeButtonTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        closeButton.Triggers.Add(closeButtonTrigger);
        mainGrid.Children.Add(closeButton);

        var loadingIndicator = new ActivityIndicator
        {
            IsRunning = true
        };
        Grid.SetRowSpan(loadingIndicator, 3);
        loadingIndicator.Style = (Style)GetStaticResource("LoadingIndicatorStyle");
        var loadingTrigger = new DataTrigger(typeof(ActivityIndicator))
        {
            Binding = new Binding("DataAvailabilityState", BindingMode.OneWay),
            Value = DataAvailability.Loading
        };
        loadingTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
        loadingIndicator.Triggers.Add(loadingTrigger);
        var loadedTrigger = new DataTrigger(typeof(ActivityIndicator))
        {
            Binding = new Binding("DataAvailabilityState", BindingMode.OneWay),
            Value = DataAvailability.Available
        };
        loadedTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        loadingIndicator.Triggers.Add(loadedTrigger);
        mainGrid.Children.Add(loadingIndicator);

        mainFrame.Content = mainGrid;
        Content = mainFrame;
    }

    /// <summary>
    /// The bindable layout calls this once for each Details item, and each call builds a new header
    /// template and returns its content.
    /// </summary>
    private object LoadListViewTemplate()
    {
        return CreateRulesHeaderTemplate().CreateContent();
    }

    /// <summary>
    /// Builds one rule of a header card: the group's colour, its name and its information.
    /// </summary>
    private DataTemplate CreateRulesItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var grid = new Grid
            {
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };

            var colourBox = new BoxView
            {
                AutomationId = "RuleItemColourBoxView",
                HeightRequest = 12,
                WidthRequest = 12,
                VerticalOptions = LayoutOptions.Center
            };
            // The binding paths come from nameof, so renaming a
            // StandardOperatingProceduresRulesInfoItem property updates them too.
            colourBox.SetBinding(BoxView.ColorProperty, nameof(StandardOperatingProceduresRulesInfoItem.DisplayColour));
            grid.Children.Add(colourBox);

            var groupNameLabel = new Label
            {
                AutomationId = "RuleItemGroupNameLabel",
                Style = (Style)FindResource("StandardBoldTextStyle")
            };
            Grid.SetColumn(groupNameLabel, 1);
            groupNameLabel.SetBinding(Label.TextProperty, nameof(StandardOperatingProceduresRulesInfoItem.GroupName));
            grid.Children.Add(groupNameLabel);

            var informationLabel = new Label
            {
                AutomationId = "RuleItemInformationLabel",
                Style = (Style)FindResource("StandardRegularTextStyle")
            };
            // Row 1, column 1 puts the information under the group name, so it lines up beside the
            // colour box column rather than under it.
            Grid.SetRow(informationLabel, 1);
            Grid.SetColumn(informationLabel, 1);
            informationLabel.SetBinding(Label.TextProperty, nameof(StandardOperatingProceduresRulesInfoItem.Information));
            grid.Children.Add(informationLabel);

            return grid;
        });
    }

    /// <summary>
    /// Checks the page's resources first and then the application's, so a page key hides an
    /// application key with the same name.
    /// </summary>
    private object GetStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        // With no current application, the lookup goes straight to the exception.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
