/*
 * Stores temperature and precipitation thresholds, together with the lowest and highest values
 * each may be set to, and the unit system they belong to.
 */
using CybeTra.Core.Common;

namespace CybeTra.Core.Models
{
    public class ThresholdParam
    {
        /// <summary>
        /// The defaults are the same fixed numbers for every unit system; the argument only sets
        /// CurrentUnit, so new ThresholdParam(UnitSystem.US) still has MaxTemp 32.0 and MinTemp
        /// 3.0.
        /// </summary>
        public ThresholdParam(UnitSystem unitSystem = UnitSystem.Metric)
        {
            MinTemp = 3.0;
            MaxTemp = 32.0;
            Precipitation = 10.0;
            MinAllowablePrecipitation = 0.0;
            MaxAllowablePrecipitation = 500.0;
            MinTempMinAllowable = -50.0;
            MaxTempMinAllowable = -50.0;
            MinTempMaxAllowable = 57.0;
            MaxTempMaxAllowable = 57.0;
            CurrentUnit = unitSystem;
        }
        public double MinTemp { get; set; }
        public double MaxTemp { get; set; }
        public double Precipitation { get; set; }
        public double MinAllowablePrecipitation { get; set; }
        public double MaxAllowablePrecipitation { get; set; }
        public double MinTempMinAllowable { get; set; }
        public double MaxTempMinAllowable { get; set; }
        public double MinTempMaxAllowable { get; set; }
        public double MaxTempMaxAllowable { get; set; }
        public UnitSystem CurrentUnit { get; set; }
    }
}
