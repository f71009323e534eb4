/*
 * Builds the data template for a rules header card: a rounded frame that holds a grid with a bound
 * header label, a thin separator and a list of the header's rules. Tapping the card runs a command
 * taken from the page's binding context rather than from the item. Styling values come from
 * FindResource, which checks the page's resources before the application's.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CybeTra.Core.Models;
using Syncfusion.Maui.ListView;

namespace CybeTra.Views.GrowingConditions;

public partial class StandardOperatingProceduresRulesInfoPage : BaseContentPage
{
    private DataTemplate CreateRulesHeaderTemplate()
    {
        // The factory runs once for each header item, so every card gets its own frame, gesture,
        // grid and list.
        return new DataTemplate(() =>
        {
            var frame = new Frame
            {
                Padding = new Thickness(15, 10),
                Margin = new Thickness(8),
                HasShadow = false,
                CornerRadius = 6
            };
            frame.SetValue(VisualElement.BackgroundColorProperty, FindResource("ComponentBackgroundColor"));

            var tapGesture = new TapGestureRecognizer();
            // The binding uses Root as its source because the card's own context is the header
            // item, so the command is looked up on the page's binding context instead.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GotoConfigsCommand", source: Root));
            frame.GestureRecognizers.Add(tapGesture);

            var grid = new Grid
            {
                RowSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star)
                },
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(new GridLength(1)),
                    new RowDefinition(GridLength.Star)
                }
            };

            var headerLabel = new Label
            {
                AutomationId = "HeaderItemLabel",
                FontSize = (double)FindResource("MediumFontSize"),
                Style = (Style)FindResource("StandardBoldTextStyle"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // The label and the list bind by property name to the header item, which is each
            // card's binding context.
            headerLabel.SetBinding(Label.TextProperty, nameof(StandardOperatingProceduresRulesHeaderInfo.HeaderName));
            grid.Children.Add(headerLabel);

            var separator = new BoxView
            {
                BackgroundColor = Color.FromRgb(80, 81, 107)
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            var listView = new SfListView
            {
                StyleId = "listView",
                Margin = (Thickness)FindResource("DefaultMarginLeftRightBottom"),
                HeightRequest = 180,
                AutoFitMode = AutoFitMode.DynamicHeight,
                AutomationId = "listView",
                HorizontalOptions = LayoutOptions.Center,
                IsLazyLoading = false,
                ItemSpacing = (Thickness)FindResource("QuarterDefaultMarginBottom"),
                SelectionMode = Syncfusion.Maui.ListView.SelectionMode.Multiple
            };
            Grid.SetRow(listView, 2);
            Grid.SetColumnSpan(listView, 2);
            AutomationProperties.SetIsInAccessibleTree(listView, false);
            listView.SetBinding(SfListView.ItemsSourceProperty, nameof(StandardOperatingProceduresRulesHeaderInfo.Rules));
            listView.ItemTemplate = CreateRulesItemTemplate();
            grid.Children.Add(listView);

            frame.Content = grid;
            return frame;
        });
    }

    private object FindResource(string key)
    {
        // A key defined on the page overrides one with the same key in the application resources.
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current.Resources[key];
    }
}
