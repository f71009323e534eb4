/*
 * Sub-period forecast whose time range label is built from FromHour and ToHour in 12-hour form.
 */
namespace CybeTra.Core.Models.WeatherForecast;

public class SubWeatherForecastModel
{
    #region Private Methods

    /// <summary>
    /// Hours 12 and above are pm, so 12 gives pm and 0 gives am.
    /// </summary>
    private string GetTimeSuffix(int hour)
    {
        return hour >= 12 ? "pm" : "am";
    }

    /// <summary>
    /// Hours up to 12 pass through unchanged, so 0 stays 0 and 12 stays 12, while 13 becomes 1.
    /// </summary>
    private int Get12hourTime(int hour)
    {
        return hour <= 12 ? hour : hour - 12;
    }

    #endregion

    #region Public Properties
    
    /// <summary>
    /// For example, FromHour 9 and ToHour 15 give "9am - 3pm".
    /// </summary>
    public string TimeFrameString => $"{Get12hourTime(FromHour)}{GetTimeSuffix(FromHour)} - {Get12hourTime(ToHour)}{GetTimeSuffix(ToHour)}";

    public double? MaxTemperature { get; set; }

    public double? MinTemperature { get; set; }

    public double? Wind { get; set; }

    public double? Humidity { get; set; }

    public double? PrecipitationAmount { get; set; }

    public string TemperatureUnit { get; set; }

    public string PrecipitationAmountUnit { get; set; }

    public string WindSpeedUnit { get; set; }

    public int FromHour { get; set; }

    public int ToHour { get; set; }
    
    #endregion
}
