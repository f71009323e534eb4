/*
 * Holds a bindable display row for one phenomena stream reading, keyed by phenomena id, tile type,
 * stream group and depth. It has a primary and an optional secondary subreading, and ReadingValue
 * chooses between them or joins them, depending on the phenomena type and the column layout.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using CybeTra.Core.Common;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Interfaces;
using System.Diagnostics;

namespace CybeTra.Core.Models.GrowingConditions
{
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class GrowingConditionsReading : BindableBase, IPhenomenaStreamUniqueKeyAware
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string PhenomenaId { get; set; }

        public TileType TileType { get; set; }

        public string PhenomenaStreamGroupId { get; set; }

        public SensorDepth Depth { get; set; }

        public PhenomenaType PhenomenaType { get; set; }

        public string PhenomenaTypeId { get; set; }

        /// <summary>
        /// Computed from PhenomenaId rather than from the separately settable PhenomenaTypeId, so
        /// the two can differ if they are assigned independently.
        /// </summary>
        public string PhenomenaTypeName =>
            PhenomenaStreamHelpers.RetrievePrefixByPhenomenaId(PhenomenaId);

        public GrowingConditionsSubreading PrimaryReading { get; set; }

        /// <summary>
        /// Returns null when no primary subreading is set.
        /// </summary>
        public string ReadingUnits => PrimaryReading?.ReadingUnits;

        public GrowingConditionsSubreading SecondaryReading { get; set; }

        public bool IsPrimary { get; set; }

        private bool isSingleColumn;
        /// <summary>
        /// Raises a change notification through SetProperty, so bound views can react to a layout
        /// switch.
        /// </summary>
        public bool IsSingleColumn
        {
            get
            {
                return isSingleColumn;
            }
            set
            {
                SetProperty(ref isSingleColumn, value);
            }
        }

        public bool WarnUser { get; set; }

        /// <summary>
        /// Combines the subreadings only for Wind in single-column mode when the secondary value is
        /// not blank. For example, a secondary value "x" and a primary value "5" give "x 5". Every
        /// other case returns the primary value alone, or null if there is no primary.
        /// </summary>
        public string ReadingValue
        {
            get
            {
                if (this.PhenomenaType == PhenomenaType.Wind)
                {
                    if (string.IsNullOrWhiteSpace(this.SecondaryReading?.ReadingValue) || !IsSingleColumn)
                        return this.PrimaryReading?.ReadingValue;
                    else
                        return this.SecondaryReading?.ReadingValue + " " + this.PrimaryReading?.ReadingValue;
                }
                return this.PrimaryReading?.ReadingValue;
            }
        }
        public bool? IsPrediction { get; set; }

        /// <summary>
        /// Reads Depth with a null check, so a reading without a depth still displays in the
        /// debugger.
        /// </summary>
        private string DebuggerDisplay => $"{PhenomenaId} | Value {ReadingValue} | Depth {Depth?.Value}";
    }
}
