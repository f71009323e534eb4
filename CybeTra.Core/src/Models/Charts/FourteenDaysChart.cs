/*
 * Predictions chart with bindable temperature, rain and wind visibility toggles, all starting
 * visible. It carries the same flags as DaySummaryChart but is a separate type.
 */
namespace CybeTra.Core.Models.Charts;

public class FourteenDaysChart : PredictionsChart
{
    private bool isTempVisible = true;

    public bool IsTempVisible
    {
        get => isTempVisible;
        set => SetProperty(ref isTempVisible, value);
    }

    private bool isRainVisible = true;

    public bool IsRainVisible
    {
        get => isRainVisible;
        set => SetProperty(ref isRainVisible, value);
    }

    private bool isWindVisible = true;

    public bool IsWindVisible
    {
        get => isWindVisible;
        set => SetProperty(ref isWindVisible, value);
    }
}
