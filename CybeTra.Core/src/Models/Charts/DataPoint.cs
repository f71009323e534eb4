/*
 * A chart point holding a timestamp, an optional value, an angle, units and a probability, plus
 * tooltip, marker and trackball display settings. All of these are fixed at construction except
 * ShowTrackball. The tooltip text comes from an explicit override, else from the value formatted
 * with the display format when one is given, else from the plain value.
 */
using System;
using System.Diagnostics;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.Charts.Interfaces;

namespace CybeTra.Core.Models.Charts
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class DataPoint : IDataPoint
    {
        /// <summary>
        /// Applies only when the argument is omitted; an explicit null still stores null.
        /// </summary>
        private const double DefaultProbability = 100;
        private readonly string displayFormat;
        private readonly string tooltipDisplayValue;

        private string DebuggerDisplay =>
            $"{this.Value} | {this.DateTime.ToString("dd/MM/yyyy HH:mm")} | {this.Angle} | {this.Units} | {this.Prediction}";

        public DataPoint(DateTime dateTime,
                         double? value,
                         string units,
                         string displayFormat,
                         double angle = 0,
                         double? probability = DefaultProbability,
                         bool prediction = false,
                         string tooltipDisplayValue = null,
                         bool showDataMarker = false,
                         string windDirectionCompass = null)
        {
            this.displayFormat = displayFormat;
            this.tooltipDisplayValue = tooltipDisplayValue;
            this.Angle = angle;
            this.DateTime = dateTime;
            this.Units = units;
            this.Value = value;
            this.Probability = probability;
            this.Prediction = prediction;
            this.ShowDataMarker = showDataMarker;
            // A null compass direction is stored as an empty string, so WindDirectionCompass never
            // returns null.
            this.WindDirectionCompass = windDirectionCompass ?? "";
            // Every point starts with the trackball enabled; this is the only property a caller
            // can change afterwards.
            this.ShowTrackball = true;
        }

        public double Angle { get; }
        public DateTime DateTime { get; }
        public bool ShowTrackball { get; set; }
        public bool Prediction { get; }
        public double? Probability { get; }
        public bool ShowDataMarker { get; }
        public string WindDirectionCompass { get; }

        /// <summary>
        /// Whitespace-only override or format counts as absent. Example: with no override, value
        /// 12.6 and format "0" give "13", an empty format gives the value's default ToString, and a
        /// null Value gives null in both cases.
        /// </summary>
        public string? TooltipDisplayValue
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(tooltipDisplayValue))
                {
                    return tooltipDisplayValue;
                }

                if (string.IsNullOrWhiteSpace(displayFormat))
                {
                    return Value?.ToString();
                }

                return Value?.ToString(displayFormat);
            }
        }

        public string Units { get; }

        public double? Value { get; }

        public DateTime Date => DateTime.Date;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Points match when time and angle are equal, values are equal or both null, and units
            // are equal. A null Units on the other point matches only a null or whitespace Units
            // here, and Probability, Prediction and the display settings are ignored.
            if (obj is DataPoint dataPoint && dataPoint.DateTime.Equals(this.DateTime) &&
                dataPoint.Angle.Equals(this.Angle) &&
                (dataPoint.Value?.Equals(this.Value) ?? this.Value.HasValue == false) &&
                (dataPoint.Units?.Equals(this.Units) ?? string.IsNullOrWhiteSpace(this.Units)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The hash combines time, value, angle, units and probability through a value tuple.
        /// </summary>
        public override int GetHashCode() =>
            (DateTime, Value, Angle, Units, Probability).GetHashCode();
    }
}
