/*
 * Bindable footer text for a day summary: reading time plus temperature, rain and wind text, each
 * notifying bound views through SetProperty when changed.
 */
using Prism.Mvvm;

namespace CybeTra.Core.Models.DaySummary;

public class DaySummaryFooter : BindableBase
{
    /// <summary>
    /// Empty-string defaults keep every text non-null until it is set.
    /// </summary>
    private string readingTime = string.Empty;
    public string ReadingTime
    {
        get => readingTime;
        set => SetProperty(ref readingTime, value);
    }

    private string temperatureData = string.Empty;
    public string TemperatureData
    {
        get => temperatureData;
        set => SetProperty(ref temperatureData, value);
    }

    private string rainData = string.Empty;
    public string RainData
    {
        get => rainData;
        set => SetProperty(ref rainData, value);
    }

    private string windData = string.Empty;
    public string WindData
    {
        get => windData;
        set => SetProperty(ref windData, value);
    }
}
