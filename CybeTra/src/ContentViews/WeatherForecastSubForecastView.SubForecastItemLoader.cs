/*
 * Builds the row template for each sub-forecast list item in code: a grid with two rows and nine
 * columns whose first row shows the time frame and whose second row shows temperature range,
 * precipitation, wind and humidity, each bound one-way to a SubWeatherForecastModel property.
 * LoadDataTemplate creates the controls and asks FindResource for every size, style, color and
 * converter. FindResource searches parentValues in order and then falls back to the application's
 * resources. parentValues must be set before LoadDataTemplate runs. The bindings name no source,
 * so they resolve against whatever BindingContext each generated grid receives.
 */
#pragma warning disable
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using CybeTra.Core.Models.WeatherForecast;

namespace CybeTra.ContentViews;

[XamlCompilation(XamlCompilationOptions.Compile)]
[XamlFilePath("ContentViews\\WeatherForecastSubForecastView.xaml")]
public partial class WeatherForecastSubForecastView : ContentView
{
    private sealed partial class SubForecastItemLoader
    {
        /// <summary>
        /// Searched from first to last for resource keys, so an earlier element's entry shadows the
        /// same key on a later one; entries that are not VisualElements are skipped.
        /// </summary>
        internal object[] parentValues;
        internal WeatherForecastSubForecastView root;

        /// <summary>
        /// Returns a fresh Grid on every call, so items never share controls. A key found nowhere
        /// makes value-type casts such as (double), (Thickness) or (GridLength) throw, while
        /// reference casts such as (Style) or (Color) just yield null.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var grid = new Grid();
            grid.Margin = (Thickness)FindResource("WeatherForecastItemMargin");
            grid.AutomationId = "WeatherForecastSubForecastViewListItemGrid";
            // Only the grid itself is marked here; the labels get no accessibility setting of
            // their own in this method.
            AutomationProperties.SetIsInAccessibleTree(grid, false);
            grid.ColumnSpacing = (double)FindResource("WeatherForecastColumnSpacing");

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Columns: 0 and 8 are gutters as wide as the column spacing, 1 holds the date, 2 and
            // 4 are icon-sized, 3 holds temperature, 5 and 6 split the leftover width equally as
            // star columns, and 7 holds humidity. Resources stored as double are unboxed first and
            // then converted to an absolute GridLength, so a spacing of 8 becomes an 8-unit
            // column.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)(double)FindResource("WeatherForecastColumnSpacing") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)FindResource("WeatherForecastDateColumnWidth") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)(double)FindResource("WeatherIconSize") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)FindResource("WeatherForecastTempColumnWidth") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)(double)FindResource("WeatherIconSize") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)FindResource("WeatherForecastHumidityColumnWidth") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)(double)FindResource("WeatherForecastColumnSpacing") });

            // Time frame
            var timeFrameLabel = new Label();
            // No row is set, so the label sits in row 0, the first Auto row.
            Grid.SetColumn(timeFrameLabel, 1);
            // Starting at column 1 and spanning 8 covers columns 1 through 8, so the time frame
            // runs across the whole first row, right gutter included.
            Grid.SetColumnSpan(timeFrameLabel, 8);
            timeFrameLabel.AutomationId = "WeatherForecastSubForecastViewListItemTimeFrameLabel";
            timeFrameLabel.FontSize = (double)FindResource("ExtraSmallFontSize");
            timeFrameLabel.LineBreakMode = LineBreakMode.NoWrap;
            // The path is relative to the item's BindingContext.
            timeFrameLabel.SetBinding(Label.TextProperty, new Binding(nameof(SubWeatherForecastModel.TimeFrameString), BindingMode.OneWay));
            timeFrameLabel.TextColor = (Color)FindResource("White60PercentOpacity");
            timeFrameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            grid.Children.Add(timeFrameLabel);

            // Temperature
            var temperatureLabel = new Label();
            Grid.SetRow(temperatureLabel, 1);
            Grid.SetColumn(temperatureLabel, 3);
            temperatureLabel.AutomationId = "WeatherForecastSubForecastViewListItemTemperatureLabel";
            temperatureLabel.HorizontalOptions = LayoutOptions.Start;
            temperatureLabel.Style = (Style)FindResource("WeatherForecastLabel");
            // The five spans render back to back with no added spaces: minimum, unit, "/",
            // maximum, unit.
            var temperatureText = new FormattedString();

            var minTemperatureSpan = new Span();
            minTemperatureSpan.FontSize = (double)FindResource("SmallFontSize");
            // The value passes through NumberRoundingConverter before display; a null converter
            // from FindResource would leave the raw value.
            minTemperatureSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.MinTemperature), BindingMode.OneWay, (IValueConverter)FindResource("NumberRoundingConverter")));
            temperatureText.Spans.Add(minTemperatureSpan);

            var minTemperatureUnitSpan = new Span();
            minTemperatureUnitSpan.Style = (Style)FindResource("WeatherForecastSubLabel");
            // Default mode and no converter, so the unit string is shown exactly as the model
            // supplies it, once after each temperature.
            minTemperatureUnitSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.TemperatureUnit)));
            temperatureText.Spans.Add(minTemperatureUnitSpan);

            var separatorSpan = new Span();
            separatorSpan.FontSize = (double)FindResource("SmallFontSize");
            // A fixed literal, not bound, so it stays even when both temperatures are empty.
            separatorSpan.Text = "/";
            temperatureText.Spans.Add(separatorSpan);

            var maxTemperatureSpan = new Span();
            maxTemperatureSpan.FontSize = (double)FindResource("SmallFontSize");
            maxTemperatureSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.MaxTemperature), BindingMode.OneWay, (IValueConverter)FindResource("NumberRoundingConverter")));
            temperatureText.Spans.Add(maxTemperatureSpan);

            var maxTemperatureUnitSpan = new Span();
            maxTemperatureUnitSpan.Style = (Style)FindResource("WeatherForecastSubLabel");
            maxTemperatureUnitSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.TemperatureUnit)));
            temperatureText.Spans.Add(maxTemperatureUnitSpan);

            temperatureLabel.FormattedText = temperatureText;
            grid.Children.Add(temperatureLabel);

            // Precipitation amount
            var precipitationLabel = new Label();
            Grid.SetRow(precipitationLabel, 1);
            Grid.SetColumn(precipitationLabel, 5);
            precipitationLabel.AutomationId = "WeatherForecastSubForecastViewListItemPrecipitationAmountLabel";
            // StartAndExpand lets this label claim spare space inside its star column.
            precipitationLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            precipitationLabel.Style = (Style)FindResource("WeatherForecastLabel");
            var precipitationText = new FormattedString();

            var precipitationSpan = new Span();
            precipitationSpan.FontSize = (double)FindResource("SmallFontSize");
            // Precipitation uses RainRoundingConverter rather than the NumberRoundingConverter
            // used for temperature, wind and humidity.
            precipitationSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.PrecipitationAmount), BindingMode.OneWay, (IValueConverter)FindResource("RainRoundingConverter")));
            precipitationText.Spans.Add(precipitationSpan);

            var precipitationUnitSpan = new Span();
            precipitationUnitSpan.Style = (Style)FindResource("WeatherForecastSubLabel");
            precipitationUnitSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.PrecipitationAmountUnit)));
            precipitationText.Spans.Add(precipitationUnitSpan);

            precipitationLabel.FormattedText = precipitationText;
            grid.Children.Add(precipitationLabel);

            // Wind
            var windLabel = new Label();
            Grid.SetRow(windLabel, 1);
            // Column 6 is the second star column, so wind and precipitation share the remaining
            // width equally.
            Grid.SetColumn(windLabel, 6);
            windLabel.AutomationId = "WeatherForecastSubForecastViewListItemWeatherForecastLabel";
            windLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            windLabel.Style = (Style)FindResource("WeatherForecastLabel");
            var windText = new FormattedString();

            var windSpan = new Span();
            windSpan.FontSize = (double)FindResource("SmallFontSize");
            windSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.Wind), BindingMode.OneWay, (IValueConverter)FindResource("NumberRoundingConverter")));
            windText.Spans.Add(windSpan);

            var windUnitSpan = new Span();
            windUnitSpan.Style = (Style)FindResource("WeatherForecastSubLabel");
            windUnitSpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.WindSpeedUnit)));
            windText.Spans.Add(windUnitSpan);

            windLabel.FormattedText = windText;
            grid.Children.Add(windLabel);

            // Humidity
            var humidityLabel = new Label();
            Grid.SetRow(humidityLabel, 1);
            // Column 7 takes the width set by the WeatherForecastHumidityColumnWidth resource.
            Grid.SetColumn(humidityLabel, 7);
            humidityLabel.AutomationId = "WeatherForecastSubForecastViewListItemHumidityLabel";
            humidityLabel.HorizontalOptions = LayoutOptions.Start;
            var humidityText = new FormattedString();

            var humiditySpan = new Span();
            humiditySpan.FontSize = (double)FindResource("SmallFontSize");
            humiditySpan.SetBinding(Span.TextProperty, new Binding(nameof(SubWeatherForecastModel.Humidity), BindingMode.OneWay, (IValueConverter)FindResource("NumberRoundingConverter")));
            humidityText.Spans.Add(humiditySpan);

            var humidityUnitSpan = new Span();
            humidityUnitSpan.Style = (Style)FindResource("WeatherForecastSubLabel");
            // The percent sign is a fixed literal, so humidity is always shown as a percentage no
            // matter what the model holds.
            humidityUnitSpan.Text = "%";
            humidityText.Spans.Add(humidityUnitSpan);

            humidityLabel.FormattedText = humidityText;
            grid.Children.Add(humidityLabel);

            return grid;
        }

        /// <summary>
        /// Looks a key up in each element's own Resources dictionary, then in the application's,
        /// and returns the first match, or null when nothing has it or no application exists.
        /// </summary>
        private object FindResource(string key)
        {
            // A null parentValues array makes this loop throw before the application fallback is
            // reached.
            foreach (var parent in parentValues)
            {
                // The type pattern skips null array entries as well as non-visual objects.
                if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                {
                    return value;
                }
            }

            object applicationValue = null;
            // When Application.Current is null, TryGetValue is never called and applicationValue
            // stays null.
            Application.Current?.Resources.TryGetValue(key, out applicationValue);
            return applicationValue;
        }
    }
}
