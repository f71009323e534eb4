/*
 * Holds a bindable model of a weather location that tracks its latest reading and derives display
 * text, units and visual states from it. The setters for the value, the phenomena id and the
 * update time raise notifications for the computed properties that depend on them, and the value
 * and time setters recompute LatestReadingVisualState. A reading more than an hour old blanks the
 * value and unit text and shows the outdated state. Update copies node, planting and stream group
 * data from another instance.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using CybeTra.Core.Common.VisualStates.Locations;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.GrowingConditions;
using static CybeTra.Core.Models.GrowingConditions.PhenomenaMappings;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CybeTra.Core.Models.API.ResponseData.Blocks;

namespace CybeTra.Core.Models.Locations;

[DebuggerDisplay("{DebuggerDisplay,nq}")]
public class WeatherLocation : BindableBase
{
    #region Private Fields

    private decimal? latestReadingValue;
    private bool isSelected;
    private string latestReadingPhenomenaId;
    private long lastUpdatedTime;
    private string plantingName;
    private string nodeName;
    private LatestReading latestReadingVisualState;
    private BlockAndPlantings blockAndPlantingsVisualState;
    private string plantingId;
    private string latestReadingValueUnit;
    private string latestReadingValueDisplayUnit;

    #endregion Private Fields

    #region Public Properties

    [JsonIgnore]
    public string Id => $"{string.Join(" | ", PhenomenaStreamGroups.Select(psg=>psg.Id))} | {ParentId} | {NodeId}";

    public int ParentId { get; set; }

    public int NodeId { get; set; }

    public string WeatherLocationId { get; set; }

    public double Latitude { get; set; }

    public double Longitude { get; set; }

    public string PlantingId
    {
        get => plantingId;
        set
        {
            if (plantingId != value)
            {
                plantingId = value;

                // Only a real change reaches this point. A null or empty id maps to None, and
                // anything else maps to HasPlantings.
                BlockAndPlantingsVisualState = string.IsNullOrEmpty(plantingId)
                    ? BlockAndPlantings.None
                    : BlockAndPlantings.HasPlantings;
            }
        }
    }

    public string Name { get; set; }

    /// <summary>
    /// Taken from the first stream group only. It is null when the list is null or empty, or when
    /// that group has no time zone.
    /// </summary>
    public string TimeZone => PhenomenaStreamGroups?.FirstOrDefault()?.TimeZone;
        

    public string FarmStructureName { get; set; }

    public string PlantingName
    {
        get => plantingName;
        set
        {
            // SetProperty returns true only when the value actually changed, so the combined name
            // is re-notified only then.
            if (SetProperty(ref plantingName, value))
            {
                RaisePropertyChanged(nameof(PlantingAndNodeName));
            }
        }
    }

    public string NodeName
    {
        get => nodeName;
        set
        {
            if (SetProperty(ref nodeName, value))
            {
                RaisePropertyChanged(nameof(PlantingAndNodeName));
            }
        }
    }

    [JsonIgnore]
    public string PlantingAndNodeName =>
        string.IsNullOrWhiteSpace(NodeName) && string.IsNullOrWhiteSpace(PlantingName)
            ? string.Empty
            : string.IsNullOrWhiteSpace(NodeName) ? PlantingName
            : string.IsNullOrWhiteSpace(PlantingName) ? NodeName
            : $"{PlantingName} [{NodeName}]";

    private string DebuggerDisplay => $"Id {Id} - Name {Name} - FarmStructureName {FarmStructureName}- PlantingName {PlantingName} " +
                                      $"- Planting Id {PlantingId} - Node Id {NodeId} - {LatestReadingValue:F2} - Selected {IsSelected}";

    [JsonIgnore]
    public bool IsSelected
    {
        get => isSelected;
        set => SetProperty(ref isSelected, value);
    }

    [JsonIgnore]
    public decimal? LatestReadingValue
    {
        get => latestReadingValue;
        set
        {
            // The dependent properties are notified only on a change.
            if (SetProperty(ref latestReadingValue, value))
            {
                RaisePropertyChanged(nameof(LatestReadingValueUnit));
                RaisePropertyChanged(nameof(LatestReadingValueDisplayUnit));
                RaisePropertyChanged(nameof(LatestReadingDisplayValue));
            }

            // Runs on every assignment, even when the value is unchanged, so re-setting a value
            // also re-checks freshness against the current time.
            UpdateLatestReadingVisualState();
        }
    }

    [JsonIgnore]
    public string LatestReadingDisplayValue => IsReadingOutdated ? string.Empty : string.IsNullOrWhiteSpace(LatestReadingPhenomenaDisplayFormat)
        ? LatestReadingValue?.ToString()
        : LatestReadingValue?.ToString(LatestReadingPhenomenaDisplayFormat);

    /// <summary>
    /// F1 applies only when no phenomena id is set. An id with no mapping, or a mapping with no
    /// format, gives null, which LatestReadingDisplayValue treats as plain ToString.
    /// </summary>
    [JsonIgnore]
    public string LatestReadingPhenomenaDisplayFormat =>
        string.IsNullOrWhiteSpace(LatestReadingPhenomenaId)
            // Format the value as a string, to one decimal place
            ? "F1"
            // Find the mapping for this phenomena, to see if there is a display format.
            : Mappings.TryGetValue(LatestReadingPhenomenaId, out var mapping) ? mapping?.DisplayFormat : null;

    [JsonIgnore]
    public string LatestReadingPhenomenaId
    {
        get => latestReadingPhenomenaId;
        set
        {
            if (SetProperty(ref latestReadingPhenomenaId, value))
            {
                RaisePropertyChanged(nameof(LatestReadingPhenomenaTypeId));
                RaisePropertyChanged(nameof(LatestReadingPhenomenaType));
                RaisePropertyChanged(nameof(LatestReadingValueUnit));
                RaisePropertyChanged(nameof(LatestReadingValueDisplayUnit));
                RaisePropertyChanged(nameof(LatestReadingPhenomenaDisplayFormat));
            }
        }
    }

    [JsonIgnore]
    public string LatestReadingPhenomenaTypeId => LatestReadingPhenomenaId.ToPhenomenaTypeId();

    [JsonIgnore]
    public PhenomenaType LatestReadingPhenomenaType => LatestReadingPhenomenaTypeId.ToPhenomenaType();

    [JsonIgnore]
    public long LastUpdatedTime
    {
        get => lastUpdatedTime;
        set
        {
            // Holds Unix milliseconds, matching the comparison in IsReadingOutdated. The visual
            // state is recomputed only when the time actually changes.
            if (SetProperty(ref lastUpdatedTime, value))
            {
                UpdateLatestReadingVisualState();
                RaisePropertyChanged(nameof(LatestReadingValueUnit));
                RaisePropertyChanged(nameof(LatestReadingValueDisplayUnit));
                RaisePropertyChanged(nameof(LatestReadingDisplayValue));
            }
        }
    }

    [JsonIgnore]
    public string LatestReadingValueUnit
    {
        // The stored unit is kept while it is hidden, so it shows again once a fresh value
        // arrives.
        get => !LatestReadingValue.HasValue || IsReadingOutdated ? string.Empty : latestReadingValueUnit;
        set => SetProperty(ref latestReadingValueUnit, value);
    }

    [JsonIgnore]
    public string LatestReadingValueDisplayUnit
    {
        get => !LatestReadingValue.HasValue || IsReadingOutdated ? string.Empty : latestReadingValueDisplayUnit;
        set => SetProperty(ref latestReadingValueDisplayUnit, value);
    }

    [JsonIgnore]
    public LatestReading LatestReadingVisualState
    {
        get => latestReadingVisualState;
        set => SetProperty(ref latestReadingVisualState, value);
    }

    [JsonIgnore]
    public BlockAndPlantings BlockAndPlantingsVisualState
    {
        get => blockAndPlantingsVisualState;
        set => SetProperty(ref blockAndPlantingsVisualState, value);
    }

    [JsonIgnore]
    public bool IsJalsazaSpecialCase { get; set; }

    [JsonIgnore]
    public bool IsReadingOutdated => LastUpdatedTime < DateTimeOffset.UtcNow.AddHours(-1).ToUnixTimeMilliseconds();

    #endregion Public Properties

    #region Public Methods

    public void Update(WeatherLocation updatedWeatherLocation)
    {
        // A null source is ignored and leaves this instance unchanged.
        if (updatedWeatherLocation is null)
        {
            return;
        }

        NodeId = updatedWeatherLocation.NodeId;
        // Assigned through the property, so BlockAndPlantingsVisualState follows the new id.
        PlantingId = updatedWeatherLocation.PlantingId;
        // Copies the list so that later changes to the source list do not affect this one; the
        // group objects themselves are shared. The source list must not be null.
        PhenomenaStreamGroups = new List<FarmApiPhenomenaStreamGroup>(updatedWeatherLocation.PhenomenaStreamGroups);
        RaisePropertyChanged(nameof(Name));
    }

    public void ClearReadingValue()
    {
        // Clearing the value first re-evaluates the state against the old time. Setting the time
        // to now then recomputes it and, since the time has changed, lands on None rather than
        // outdated.
        LatestReadingValue = null;
        // Unix milliseconds do not depend on the offset, so using Now here agrees with the UtcNow
        // comparison in IsReadingOutdated.
        LastUpdatedTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// The checks run in order, and the first match wins: outdated, then no value, then the low
    /// thresholds, then the high thresholds, then a plain reading.
    /// </summary>
    private void UpdateLatestReadingVisualState()
    {
        // If the reading is outdated, convert to the outdated visual state
        if (IsReadingOutdated)
        {
            LatestReadingVisualState = LatestReading.HasOutdatedReading;
            return;
        }

        // If there is no value, convert to a No Data visual state
        if (!LatestReadingValue.HasValue)
        {
            LatestReadingVisualState = LatestReading.None;
            return;
        }

        // Otherwise, if the reading is outside the bit where most of the interesting things grow, convert
        // to the emphasise reading state - i.e. that the reading is high or low enough to be an issue.
        if ((LatestReadingPhenomenaType == PhenomenaType.Rain &&
             ((LatestReadingValueUnit == "mm" && LatestReadingValue.Value > 10) || (LatestReadingValueUnit == "in" && LatestReadingValue.Value > 0.39m)))
            ||
            (LatestReadingPhenomenaType == PhenomenaType.Temperature &&
             ((LatestReadingValueUnit == "degC" && LatestReadingValue.Value < 3) || (LatestReadingValueUnit == "degF" && LatestReadingValue.Value < 37.4m))))
        {
            LatestReadingVisualState = LatestReading.HasExtremeLowReading;
            return;
        }

        // A temperature above 32 degC or 89.6 degF, or wind above 15 km h-1 or 9.32 mi h-1, gives
        // HasExtremeHighReading. Each imperial threshold is the metric one converted.
        if ((LatestReadingPhenomenaType == PhenomenaType.Temperature &&
             ((LatestReadingValueUnit == "degC" && LatestReadingValue.Value > 32) || (LatestReadingValueUnit == "degF" && LatestReadingValue.Value > 89.6m)))
            ||
            (LatestReadingPhenomenaType == PhenomenaType.Wind &&
             ((LatestReadingValueUnit == "km h-1" && LatestReadingValue.Value > 15) || (LatestReadingValueUnit == "mi h-1" && LatestReadingValue.Value > 9.32m))))
        {
            LatestReadingVisualState = LatestReading.HasExtremeHighReading;
            return;
        }

        // If we have a fresh reading, convert to the reading state.  The UI will interpret the precise
        // non-visual state of the viewmodel to pick the right indicator icon.
        LatestReadingVisualState = LatestReading.HasReading;
    }

    #endregion Private Methods

    #region Deserialisation Disposal

    /// <summary>
    /// Starts as an empty list, so Id and TimeZone work on a freshly created instance;
    /// deserialisation or Update may replace it.
    /// </summary>
    public List<FarmApiPhenomenaStreamGroup> PhenomenaStreamGroups { get; set; } = new ();

    #endregion Deserialisation Disposal
}
