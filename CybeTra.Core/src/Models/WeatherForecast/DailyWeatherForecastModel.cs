/*
 * Bindable daily forecast row holding sub-period forecasts, unit labels and a collapse state. It
 * classifies the day's temperatures as hot, cold or unknown.
 */
using CybeTra.Core.Common;
using Prism.Mvvm;

namespace CybeTra.Core.Models.WeatherForecast;

public class DailyWeatherForecastModel : BindableBase
{
    #region Private Members

    /// <summary>
    /// Rows start collapsed.
    /// </summary>
    private bool isCollapsed = true;

    #endregion

    #region Public Properties

    public string DayOfWeek { get; set; }

    public ExtremeTemperatures ExtremeTemperature
    {
        get
        {
            // If either extreme is null the result is Unknown. The US thresholds 89.6 and 37.4 are
            // the Fahrenheit equivalents of the other branch's 32 and 3 Celsius. Hot is tested
            // before cold, so non-US max 33 with min 2 returns Hot.
            if (MaxTemperature.HasValue && MinTemperature.HasValue)
            {
                // We are using site unit for temps.
                if (IsUSUnits && MaxTemperature >= 89.6)
                {
                    return ExtremeTemperatures.Hot;
                }

                if (IsUSUnits && MinTemperature <= 37.4)
                {
                    return ExtremeTemperatures.Cold;
                }

                // We are using site unit for temps.
                if (!IsUSUnits && MaxTemperature >= 32)
                {
                    return ExtremeTemperatures.Hot;
                }

                if (!IsUSUnits && MinTemperature <= 3)
                {
                    return ExtremeTemperatures.Cold;
                }
            }

            return ExtremeTemperatures.Unknown;
        }
    }

    public double? Humidity { get; set; }
    
    public bool IsCollapsed
    {
        get => isCollapsed;
        set => SetProperty(ref isCollapsed, value);
    }
    
    public double? MaxTemperature { get; set; }  
    
    public double? MinTemperature { get; set; }
    
    public string TemperatureUnit { get; set; }
    
    /// <summary>
    /// Getter-only and created empty, so callers add to this list rather than replacing it.
    /// </summary>
    public List<SubWeatherForecastModel> SubWeatherForecasts { get; } = new();
    
    public double? PrecipitationChance { get; set; }

    public double? PrecipitationAmount { get; set; }

    public string PrecipitationAmountUnit { get; set; }

    public DateTime? SiteDate { get; set; }
    
    public double? Wind { get; set; }

    public string WindSpeedUnit { get; set; }

    public bool IsUSUnits { get; set; }
    
    #endregion
}
