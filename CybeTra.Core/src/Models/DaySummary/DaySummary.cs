/*
 * Bindable summary of one day's weather: temperature, rain and wind figures with units, threshold
 * flags, provisioned and delayed flags for each measurement, and a footer. Only the
 * DaySummaryFooter property raises change notifications; the other properties are plain
 * auto-properties, so changing them notifies nothing.
 */
using Prism.Mvvm;

namespace CybeTra.Core.Models.DaySummary;

public class DaySummary : BindableBase
{
    private string trackballTime = "12 AM";
    public DateTime? SummaryDate { get; set; }
    public string? IconCode { get; set; }
    public double? MinTemp { get; set; }
    public double? MaxTemp { get; set; }
    public string? TempUnit { get; set; }
    public double? RainChance { get; set; }
    public double? RainSum { get; set; }
    public string? RainRange { get; set; }
    public string? RainUnit { get; set; }
    public string? WindDirection { get; set; }
    public double? MinWind { get; set; }
    public double? MaxWind { get; set; }
    public string? WindUnit { get; set; }
    public bool IsMinTempThresholdReached { get; set; }
    public bool IsMaxTempThresholdReached { get; set; }
    public bool IsMaxRainThresholdReached { get; set; }
    public bool IsTempProvisioned { get; set; }
    public bool IsRainProvisioned { get; set; }
    public bool IsRainProbabilityProvisioned { get; set; }
    public bool IsWindSpeedProvisioned { get; set; }
    public bool IsWindDirectionProvisioned { get; set; }
    public bool IsDateToday { get; set; }
    public bool IsDateTomorrow { get; set; }

    public string? FormattedDay { get; set; }

    /// <summary>
    /// RainChance 40 gives "40%", and null gives null.
    /// </summary>
    public string? FormattedRainChance =>
        RainChance.HasValue ? $"{RainChance}%" : null;

    /// <summary>
    /// Needs both bounds: MinWind 5 and MaxWind 12 give "5 - 12", and if either is missing the
    /// result is null.
    /// </summary>
    public string? AvgWindRange =>
        MinWind.HasValue && MaxWind.HasValue
            ? $"{MinWind} - {MaxWind}"
            : null;

    /// <summary>
    /// Starts with an empty footer, so the property is non-null until a caller replaces it.
    /// </summary>
    private DaySummaryFooter daySummaryFooter = new();

    public DaySummaryFooter DaySummaryFooter
    {
        get => daySummaryFooter;
        set => SetProperty(ref daySummaryFooter, value);
    }

    public bool IsTempDelayed { get; set; }

    public bool IsRainDelayed { get; set; }

    public bool IsRainProbabilityDelayed { get; set; }

    public bool IsWindSpeedDelayed { get; set; }

    public bool IsWindDirectionDelayed { get; set; }
}
