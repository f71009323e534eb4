namespace CybeTra.ContentViews {
    using System.Collections.Generic;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Xaml;
    using SkiaSharp.Views.Maui.Controls;
    using CybeTra.Common.Helpers;
    using CybeTra.Converters;

    public partial class WeatherForecastSubForecastView : ContentView {
        private void InitializeComponent() {
            var NumberRoundingConverter = new NumberRoundingConverter();
            var RainRoundingConverter = new NumberRoundingConverter { NumberOfDecimalPlacesToRound = 2 };

            var SubForecastViewResourceDictionary = new ResourceDictionary();
            Resources = SubForecastViewResourceDictionary;
            SubForecastViewResourceDictionary.Add("NumberRoundingConverter", NumberRoundingConverter);
            SubForecastViewResourceDictionary.Add("RainRoundingConverter", RainRoundingConverter);

            var RoundPrecipChanceFrameStyle = new Style(typeof(Frame));
            RoundPrecipChanceFrameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.PaddingProperty, Value = FindStaticResource("HalfDefaultMarginLeftRight") });
            RoundPrecipChanceFrameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.CornerRadiusProperty, Value = 3f });
            RoundPrecipChanceFrameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.BorderColorProperty, Value = FindStaticResource("White10PercentOpacity") });
            RoundPrecipChanceFrameStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindStaticResource("Black11PercentOpacity") });
            RoundPrecipChanceFrameStyle.Setters.Add(new Setter { Property = Microsoft.Maui.Controls.Frame.HasShadowProperty, Value = false });
            SubForecastViewResourceDictionary.Add("RoundPrecipChanceFrame", RoundPrecipChanceFrameStyle);

            AutomationId = "WeatherForecastSubForecastView";
            AutomationProperties.SetIsInAccessibleTree(this, false);

            var MainGrid = new Grid {
                AutomationId = "WeatherForecastSubForecastViewMainGrid",
            };
            AutomationProperties.SetIsInAccessibleTree(MainGrid, false);
            MainGrid.RowSpacing = 0;
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });

            var SubForecastsStackLayout = new StackLayout {
                Padding = (Thickness)FindStaticResource("SubWeatherForecastPadding"),
                AutomationId = "WeatherForecastSubForecastViewSubWeatherForecastsList",
            };
            AutomationProperties.SetIsInAccessibleTree(SubForecastsStackLayout, false);
            SubForecastsStackLayout.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("White5PercentOpacity"));
            SubForecastsStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("SubWeatherForecasts"));

            var SubForecastTemplate = new DataTemplate();
            var SubForecastTemplateLoader = new SubForecastItemLoader();
            SubForecastTemplateLoader.parentValues = new object[] { SubForecastTemplate, SubForecastsStackLayout, MainGrid, this };
            SubForecastTemplateLoader.root = this;
            SubForecastTemplate.LoadTemplate = SubForecastTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(SubForecastsStackLayout, SubForecastTemplate);
            MainGrid.Children.Add(SubForecastsStackLayout);

            var InnerSubForecastsStackLayout = new StackLayout();
            Grid.SetRow(InnerSubForecastsStackLayout, 1);
            InnerSubForecastsStackLayout.AutomationId = "WeatherForecastSubForecastViewPrecipChanceStackLayout";
            AutomationProperties.SetIsInAccessibleTree(InnerSubForecastsStackLayout, false);
            InnerSubForecastsStackLayout.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("White5PercentOpacity"));

            var PrecipChanceFrame = new Frame {
                Margin = (Thickness)FindStaticResource("DefaultMarginLeftRight"),
                Padding = (Thickness)FindStaticResource("WeatherForecastPrecipChancePadding"),
                AutomationId = "WeatherForecastSubForecastViewPrecipChanceFrame",
            };
            AutomationProperties.SetIsInAccessibleTree(PrecipChanceFrame, false);
            PrecipChanceFrame.SetValue(VisualElement.StyleProperty, FindStaticResource("RoundPrecipChanceFrame"));

            var PrecipChanceStackLayout = new StackLayout {
                AutomationId = "WeatherForecastSubForecastViewPrecipChanceInnerStackLayout",
            };
            AutomationProperties.SetIsInAccessibleTree(PrecipChanceStackLayout, false);
            PrecipChanceStackLayout.HorizontalOptions = LayoutOptions.Center;
            PrecipChanceStackLayout.Orientation = StackOrientation.Horizontal;
            PrecipChanceStackLayout.VerticalOptions = LayoutOptions.Center;

            var ChanceOfAnyPrecipLabel = new Label {
                AutomationId = "WeatherForecastSubForecastViewChanceOfRainLabel",
                FontSize = (double)FindStaticResource("SmallFontSize"),
            };
            ChanceOfAnyPrecipLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("WeatherForecastSubLabel"));
            var ChanceOfAnyRainText = new TranslateExtension { Text = "ChanceOfAnyRainLabel" };
            ChanceOfAnyPrecipLabel.SetValue(Label.TextProperty, ((IMarkupExtension)ChanceOfAnyRainText).ProvideValue(null));
            ChanceOfAnyPrecipLabel.VerticalTextAlignment = TextAlignment.Center;
            PrecipChanceStackLayout.Children.Add(ChanceOfAnyPrecipLabel);

            var PrecipitationChanceLabel = new Label {
                AutomationId = "WeatherForecastSubForecastViewPrecipitationChanceLabel",
                FontSize = (double)FindStaticResource("StandardFontSize"),
            };
            PrecipitationChanceLabel.SetBinding(Label.TextProperty, new Binding("PrecipitationChance", BindingMode.OneWay, NumberRoundingConverter));
            PrecipitationChanceLabel.VerticalTextAlignment = TextAlignment.Center;
            PrecipChanceStackLayout.Children.Add(PrecipitationChanceLabel);

            var PrecipitationPercentLabel = new Label {
                AutomationId = "WeatherForecastSubForecastViewPercentageLabel",
                FontSize = (double)FindStaticResource("SmallFontSize"),
            };
            PrecipitationPercentLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("WeatherForecastSubLabel"));
            PrecipitationPercentLabel.Text = "%";
            PrecipitationPercentLabel.VerticalTextAlignment = TextAlignment.Center;
            PrecipChanceStackLayout.Children.Add(PrecipitationPercentLabel);

            PrecipChanceFrame.Content = PrecipChanceStackLayout;
            InnerSubForecastsStackLayout.Children.Add(PrecipChanceFrame);
            MainGrid.Children.Add(InnerSubForecastsStackLayout);

            var DividerShadowCanvasView = new SKCanvasView();
            Grid.SetRow(DividerShadowCanvasView, 1);
            DividerShadowCanvasView.AutomationId = "WeatherForecastSubForecastViewSKCanvasView";
            AutomationProperties.SetIsInAccessibleTree(DividerShadowCanvasView, false);
            DividerShadowCanvasView.PaintSurface += WeatherForecastDividerShadow;
            MainGrid.Children.Add(DividerShadowCanvasView);

            Content = MainGrid;
        }

        private object FindStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
