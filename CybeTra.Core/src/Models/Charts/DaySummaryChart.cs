/*
 * Predictions chart for the day charts view, with bindable toggles for the temperature, rain and
 * wind series, each visible by default.
 */
namespace CybeTra.Core.Models.Charts;

/// <summary>
/// Used by the Day Charts view in Growing Conditions
/// </summary>
public class DaySummaryChart : PredictionsChart
{
    /// <summary>
    /// Setters go through SetProperty, so bound views update only when a flag actually changes.
    /// </summary>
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
