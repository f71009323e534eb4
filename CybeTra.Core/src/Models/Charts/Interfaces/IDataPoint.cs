/*
 * A chart point carrying a timestamp, a nullable value and probability, prediction and marker
 * flags, and a wind angle with compass text. Only ShowTrackball can be set.
 */
using System;

namespace CybeTra.Core.Models.Charts.Interfaces
{
    public interface IDataPoint
    {
        double Angle { get; }
        DateTime DateTime { get; }
        bool Prediction { get; }
        double? Probability { get; }
        bool ShowDataMarker { get; }
        bool ShowTrackball { get; set; }
        string Units { get; }
        double? Value { get; }
        string WindDirectionCompass { get; }
        DateTime Date { get; }
    }
}
