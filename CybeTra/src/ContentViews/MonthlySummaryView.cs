#pragma warning disable
using System.Collections.Generic;
using FFImageLoading.Maui;
using FFImageLoading.Transformations;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CybeTra.Common.Helpers;
using CybeTra.ContentViews.Charts;
using CybeTra.Converters;

namespace CybeTra.ContentViews {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("ContentViews\\MonthlySummaryView.xaml")]
	public partial class MonthlySummaryView : ContentView {
		[System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
		[System.Diagnostics.CodeAnalysis.MemberNotNull("Root")]
		[System.Diagnostics.CodeAnalysis.MemberNotNull("CollapsibleView")]
		private void InitializeComponent() {
			var collapsibleView = new Grid();

			var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
			Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("Root", this);
			nameScope.RegisterName("CollapsibleView", collapsibleView);
			Root = this;
			CollapsibleView = collapsibleView;

			// Resources
			Resources = new ResourceDictionary();
			var toggleItemImageConverter = new BoolToValueConverter();
			toggleItemImageConverter.FalseValue = FindStaticResource("ShowLessArrowIcon");
			toggleItemImageConverter.TrueValue = FindStaticResource("ShowMoreArrowIcon");
			Resources.Add("ToggleItemImageConverter", toggleItemImageConverter);

			// Root layout
			var rootGrid = new Grid {
				Padding = new Thickness(10),
				RowSpacing = 8,
				ColumnSpacing = 0
			};
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(28) });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(28) });
			rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
			rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			// Month name
			var monthLabel = new Label();
			monthLabel.SetBinding(Label.TextProperty, new Binding("MonthName"));
			monthLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("StandardBoldTextStyle"));
			monthLabel.VerticalTextAlignment = TextAlignment.Center;
			rootGrid.Children.Add(monthLabel);

			// Expand / collapse arrow
			var toggleImage = new CachedImage {
				WidthRequest = 10,
				Margin = new Thickness(20, 0, 0, 0)
			};
			Grid.SetColumn(toggleImage, 1);
			toggleImage.SetBinding(CachedImage.SourceProperty, new Binding("IsItemExpanded", converter: (IValueConverter)FindStaticResource("ToggleItemImageConverter")));
			toggleImage.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#FFFFFF" });
			rootGrid.Children.Add(toggleImage);

			// Tap area toggling the expanded state
			var tapArea = new BoxView();
			Grid.SetColumnSpan(tapArea, 2);
			var tapGesture = new TapGestureRecognizer();
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleStateCommand", source: this));
			tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			tapArea.GestureRecognizers.Add(tapGesture);
			rootGrid.Children.Add(tapArea);

			// Header summary
			var summaryStack = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Spacing = 0
			};
			Grid.SetColumn(summaryStack, 2);

			var temperatureIcon = new CachedImage();
			temperatureIcon.SetValue(CachedImage.SourceProperty, FindStaticResource("TemperatureIcon"));
			temperatureIcon.HeightRequest = 20;
			temperatureIcon.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#A7A7B2" });
			summaryStack.Children.Add(temperatureIcon);

			var minTemperatureView = new TemperatureThresholdView { Margin = new Thickness(5, 0, 4, 0) };
			minTemperatureView.SetBinding(TemperatureThresholdView.TemperatureProperty, new Binding("DailyMinTemperature"));
			minTemperatureView.SetBinding(TemperatureThresholdView.TemperatureUnitProperty, new Binding("TemperatureUnit"));
			minTemperatureView.SetBinding(TemperatureThresholdView.ThresholdFlagProperty, new Binding("IsDailyMinTempThresholdReached"));
			minTemperatureView.SetValue(TemperatureThresholdView.ForegroundColorProperty, FindStaticResource("MinTempThresholdForeground"));
			minTemperatureView.SetValue(TemperatureThresholdView.FilledColorProperty, FindStaticResource("MinTempThresholdBackground"));
			summaryStack.Children.Add(minTemperatureView);

			var separatorLabel = new Label();
			separatorLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("BaseBoldContentTextStyle"));
			separatorLabel.SetValue(Label.TextColorProperty, FindStaticResource("White"));
			separatorLabel.VerticalOptions = LayoutOptions.Center;
			separatorLabel.Text = "-";
			summaryStack.Children.Add(separatorLabel);

			var maxTemperatureView = new TemperatureThresholdView { Margin = new Thickness(4, 0, 10, 0) };
			maxTemperatureView.SetBinding(TemperatureThresholdView.TemperatureProperty, new Binding("DailyMaxTemperature"));
			maxTemperatureView.SetBinding(TemperatureThresholdView.TemperatureUnitProperty, new Binding("TemperatureUnit"));
			maxTemperatureView.SetBinding(TemperatureThresholdView.ThresholdFlagProperty, new Binding("IsDailyMaxTempThresholdReached"));
			maxTemperatureView.SetValue(TemperatureThresholdView.ForegroundColorProperty, FindStaticResource("MaxTempThresholdForeground"));
			maxTemperatureView.SetValue(TemperatureThresholdView.FilledColorProperty, FindStaticResource("MaxTempThresholdBackground"));
			summaryStack.Children.Add(maxTemperatureView);

			var rainfallIcon = new CachedImage { Margin = new Thickness(0, 0, 5, 0) };
			rainfallIcon.SetValue(CachedImage.SourceProperty, FindStaticResource("RainfallIcon"));
			rainfallIcon.HeightRequest = 20;
			rainfallIcon.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = "#A7A7B2" });
			summaryStack.Children.Add(rainfallIcon);

			var rainfallView = new RainfallThresholdView();
			rainfallView.SetValue(RainfallThresholdView.IsProvisionedProperty, true);
			rainfallView.SetBinding(RainfallThresholdView.RainValueProperty, new Binding("RainSum"));
			rainfallView.SetBinding(RainfallThresholdView.RainUnitProperty, new Binding("RainUnit"));
			rainfallView.SetValue(RainfallThresholdView.ThresholdFlagProperty, true);
			rainfallView.SetValue(RainfallThresholdView.ForegroundColorProperty, FindStaticResource("White"));
			rainfallView.SetValue(RainfallThresholdView.FilledColorProperty, FindStaticResource("MaxRainThresholdBackground"));
			summaryStack.Children.Add(rainfallView);

			rootGrid.Children.Add(summaryStack);

			// Collapsible details
			collapsibleView.MinimumHeightRequest = 300;
			Grid.SetRow(collapsibleView, 1);
			Grid.SetColumnSpan(collapsibleView, 3);
			collapsibleView.RowSpacing = 8;
			collapsibleView.ColumnSpacing = 0;
			collapsibleView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsItemExpanded"));
			collapsibleView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(115) });
			collapsibleView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			collapsibleView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			collapsibleView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			collapsibleView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(115) });
			collapsibleView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			collapsibleView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			collapsibleView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			var temperatureChart = new TemperatureSparkChart();
			temperatureChart.SetBinding(TemperatureSparkChart.SparkChartProperty, new Binding("TemperatureChart"));
			Grid.SetColumnSpan(temperatureChart, 2);
			collapsibleView.Children.Add(temperatureChart);

			var daysBelowMinLabel = new Label();
			Grid.SetRow(daysBelowMinLabel, 1);
			var daysBelowMinText = new FormattedString();
			var daysBelowMinCaption = new Span();
			daysBelowMinCaption.SetValue(Span.TextProperty, Translate("TempsLabel"));
			daysBelowMinCaption.SetValue(Span.StyleProperty, FindStaticResource("StandardBoldTextStyle"));
			daysBelowMinText.Spans.Add(daysBelowMinCaption);
			var daysBelowMinValue = new Span();
			daysBelowMinValue.SetBinding(Span.TextProperty, new Binding("DaysBelowMinThreshold"));
			daysBelowMinText.Spans.Add(daysBelowMinValue);
			daysBelowMinLabel.FormattedText = daysBelowMinText;
			collapsibleView.Children.Add(daysBelowMinLabel);

			var daysAboveMaxLabel = new Label();
			Grid.SetRow(daysAboveMaxLabel, 2);
			var daysAboveMaxText = new FormattedString();
			var daysAboveMaxCaption = new Span();
			daysAboveMaxCaption.SetValue(Span.TextProperty, Translate("TempsLabel"));
			daysAboveMaxCaption.SetValue(Span.StyleProperty, FindStaticResource("StandardBoldTextStyle"));
			daysAboveMaxCaption.TextColor = Microsoft.Maui.Graphics.Colors.Transparent;
			daysAboveMaxText.Spans.Add(daysAboveMaxCaption);
			var daysAboveMaxValue = new Span();
			daysAboveMaxValue.SetBinding(Span.TextProperty, new Binding("DaysAboveMaxThreshold"));
			daysAboveMaxText.Spans.Add(daysAboveMaxValue);
			daysAboveMaxLabel.FormattedText = daysAboveMaxText;
			collapsibleView.Children.Add(daysAboveMaxLabel);

			var maxTemperatureRangeLabel = new Label();
			Grid.SetRow(maxTemperatureRangeLabel, 1);
			Grid.SetColumn(maxTemperatureRangeLabel, 1);
			maxTemperatureRangeLabel.SetBinding(Label.TextProperty, new Binding("MinMaxOfMaxTemperature"));
			maxTemperatureRangeLabel.HorizontalTextAlignment = TextAlignment.End;
			collapsibleView.Children.Add(maxTemperatureRangeLabel);

			var minTemperatureRangeLabel = new Label();
			Grid.SetRow(minTemperatureRangeLabel, 2);
			Grid.SetColumn(minTemperatureRangeLabel, 1);
			minTemperatureRangeLabel.SetBinding(Label.TextProperty, new Binding("MinMaxOfMinTemperature"));
			minTemperatureRangeLabel.HorizontalTextAlignment = TextAlignment.End;
			collapsibleView.Children.Add(minTemperatureRangeLabel);

			var chartSeparator = new BoxView();
			Grid.SetRow(chartSeparator, 3);
			Grid.SetColumnSpan(chartSeparator, 2);
			chartSeparator.SetValue(BoxView.ColorProperty, FindStaticResource("ChartGrayColor"));
			chartSeparator.HeightRequest = 1;
			collapsibleView.Children.Add(chartSeparator);

			var rainChart = new RainSparkChart();
			Grid.SetRow(rainChart, 4);
			Grid.SetColumnSpan(rainChart, 2);
			rainChart.SetBinding(RainSparkChart.SparkChartProperty, new Binding("RainChart"));
			collapsibleView.Children.Add(rainChart);

			var rainDaysLabel = new Label();
			Grid.SetRow(rainDaysLabel, 5);
			var rainDaysText = new FormattedString();
			var rainDaysCaption = new Span();
			rainDaysCaption.SetValue(Span.TextProperty, Translate("RainLabel"));
			rainDaysCaption.SetValue(Span.StyleProperty, FindStaticResource("StandardBoldTextStyle"));
			rainDaysText.Spans.Add(rainDaysCaption);
			var rainDaysValue = new Span();
			rainDaysValue.SetBinding(Span.TextProperty, new Binding("RainDaysAboveMaxThreshold"));
			rainDaysText.Spans.Add(rainDaysValue);
			rainDaysLabel.FormattedText = rainDaysText;
			collapsibleView.Children.Add(rainDaysLabel);

			rootGrid.Children.Add(collapsibleView);

			// Divider
			var divider = new BoxView();
			Grid.SetRow(divider, 2);
			Grid.SetColumnSpan(divider, 3);
			divider.SetValue(BoxView.ColorProperty, FindStaticResource("ChartGrayColor"));
			divider.HeightRequest = 1;
			rootGrid.Children.Add(divider);

			// Long-term averages
			var longTermGrid = new Grid {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				ColumnDefinitions = new ColumnDefinitionCollection(
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Auto })
			};
			Grid.SetRow(longTermGrid, 3);
			Grid.SetColumnSpan(longTermGrid, 3);

			var longTermCaption = new Label { VerticalOptions = LayoutOptions.Center };
			longTermCaption.SetValue(Label.TextProperty, Translate("LongTermAvgLabel"));
			longTermCaption.SetValue(Label.TextColorProperty, FindStaticResource("LabelGrayColor"));
			longTermGrid.Children.Add(longTermCaption);

			var longTermTemperatureLabel = new Label {
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(longTermTemperatureLabel, 1);
			longTermTemperatureLabel.SetValue(Label.TextColorProperty, FindStaticResource("LabelGrayColor"));
			longTermTemperatureLabel.MaxLines = 1;
			var longTermTemperatureText = new FormattedString();
			var minSpan = new Span();
			minSpan.SetValue(Span.TextProperty, Translate("Min"));
			longTermTemperatureText.Spans.Add(minSpan);
			longTermTemperatureText.Spans.Add(new Span { Text = " - " });
			var maxSpan = new Span();
			maxSpan.SetValue(Span.TextProperty, Translate("Max"));
			longTermTemperatureText.Spans.Add(maxSpan);
			longTermTemperatureText.Spans.Add(new Span { Text = "  " });
			var longTermTemperatureValue = new Span();
			longTermTemperatureValue.SetBinding(Span.TextProperty, new Binding("MinMaxOfLongTermAvgTemperature"));
			longTermTemperatureValue.SetValue(Span.StyleProperty, FindStaticResource("StandardBoldTextStyle"));
			longTermTemperatureText.Spans.Add(longTermTemperatureValue);
			longTermTemperatureLabel.FormattedText = longTermTemperatureText;
			longTermGrid.Children.Add(longTermTemperatureLabel);

			var longTermRainfallView = new RainfallThresholdView();
			Grid.SetColumn(longTermRainfallView, 2);
			longTermRainfallView.SetValue(RainfallThresholdView.IsProvisionedProperty, true);
			longTermRainfallView.SetBinding(RainfallThresholdView.RainValueProperty, new Binding("RainSumOfLongTermAvgRain"));
			longTermRainfallView.SetBinding(RainfallThresholdView.RainUnitProperty, new Binding("RainUnit"));
			longTermRainfallView.SetValue(RainfallThresholdView.ThresholdFlagProperty, true);
			longTermRainfallView.SetValue(RainfallThresholdView.ForegroundColorProperty, FindStaticResource("LabelGrayColor"));
			longTermRainfallView.SetValue(RainfallThresholdView.FilledColorProperty, FindStaticResource("ChartGrayColor"));
			longTermGrid.Children.Add(longTermRainfallView);

			rootGrid.Children.Add(longTermGrid);

			Content = rootGrid;
		}

		private object FindStaticResource(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value)) {
				return value;
			}
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
				return value;
			}
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}

		private static object Translate(string key) {
			return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
		}
	}
}
