/*
 * Reads the thresholds stored under the "Thresholds" preference, storing metric defaults first if
 * none exist. It then compares their CurrentUnit with the "UnitSystem" preference and, if they
 * differ, converts the values in place and writes them back rounded. The order of calls is get,
 * optional default write, optional converted write, then a final read. Each unit switch rewrites
 * the stored values, so repeated switching can drift: 10 mm becomes 0.4 in, then 10.2 mm.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Helpers.Interfaces;
using CybeTra.Core.Models;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Helpers
{
    public class ThresholdDeterminer : IThresholdDeterminer
    {
        private IPreferenceService preferenceService;
        public ThresholdDeterminer(IPreferenceService preferenceService)
        {
            this.preferenceService = preferenceService;
        }

        public async Task<ThresholdParam> GetThresholds()
        {
            var currentThreshold = await this.preferenceService.Get<ThresholdParam>("Thresholds");
            if (currentThreshold == null)
            {
                // First use stores metric defaults, converted below when US is selected.
                await SetDefaultThreshold();
                currentThreshold = await this.preferenceService.Get<ThresholdParam>("Thresholds");
            }

            await ApplyThresholdConversion(currentThreshold);
            // The result is read back from the store rather than returning currentThreshold, so
            // callers get what was persisted.
            return await this.preferenceService.Get<ThresholdParam>("Thresholds");
        }

        private async Task ApplyThresholdConversion(ThresholdParam currentThreshold)
        {
            var selectedUnitSystem = await preferenceService.Get<UnitSystem>("UnitSystem");
            // Nothing is written when the units already match; a selected value other than Metric
            // or US also leaves the thresholds as they are.
            if (currentThreshold.CurrentUnit != selectedUnitSystem)
            {
                switch (selectedUnitSystem)
                {
                    case UnitSystem.Metric:
                        await ConvertUSToMetric(currentThreshold);
                        break;
                    case UnitSystem.US:
                        await ConvertMetricToUS(currentThreshold);
                        break;
                }
            }
        }

        private async Task SetDefaultThreshold()
        {
            await preferenceService.Set("Thresholds", new ThresholdParam(UnitSystem.Metric));
        }

        private async Task ConvertMetricToUS(ThresholdParam thresholdParam)
        {
            //Converts C to F
            thresholdParam.MinTemp = ((thresholdParam.MinTemp * 9 / 5) + 32);
            thresholdParam.MaxTemp = ((thresholdParam.MaxTemp * 9 / 5) + 32);
            //Converts mm to inch
            thresholdParam.Precipitation = thresholdParam.Precipitation / 25.4;
            // Updating CurrentUnit makes the next call see a match and skip conversion.
            thresholdParam.CurrentUnit = UnitSystem.US;
            await preferenceService.Set("Thresholds", RoundOffToSignificantVal(thresholdParam));
        }

        private async Task ConvertUSToMetric(ThresholdParam thresholdParam)
        {
            //Converts F to C
            thresholdParam.MinTemp = ((thresholdParam.MinTemp - 32) * 5 / 9);
            thresholdParam.MaxTemp = ((thresholdParam.MaxTemp - 32) * 5 / 9);
            //Converts inch to mm
            thresholdParam.Precipitation = thresholdParam.Precipitation * 25.4;
            thresholdParam.CurrentUnit = UnitSystem.Metric;
            await preferenceService.Set("Thresholds", RoundOffToSignificantVal(thresholdParam));
        }

        /// <summary>
        /// Temperatures are rounded to one decimal with MathsHelper.Round and then to whole
        /// degrees, with halves going away from zero; precipitation keeps one decimal. Example: -3
        /// °C becomes 26.6 °F and then 27, -17.8 becomes -18, and 12.3 becomes 12.
        /// </summary>
        private ThresholdParam RoundOffToSignificantVal(ThresholdParam thresholdParam)
        {
            var minTemp = thresholdParam.MinTemp;
            var maxTemp = thresholdParam.MaxTemp;
            var precipitation = thresholdParam.Precipitation;

            minTemp = MathsHelper.Round(minTemp, 1);
            maxTemp = MathsHelper.Round(maxTemp, 1);
            precipitation = MathsHelper.Round(precipitation, 1);

            var percentileMin = minTemp - Math.Truncate(minTemp);
            var percentileMax = maxTemp - Math.Truncate(maxTemp);

            thresholdParam.MinTemp = Math.Abs(percentileMin) >= 0.5 ? (minTemp < 0 ? Math.Floor(minTemp) : Math.Ceiling(minTemp)) : Math.Truncate(minTemp);
            thresholdParam.MaxTemp = Math.Abs(percentileMax) >= 0.5 ? (maxTemp < 0 ? Math.Floor(maxTemp) : Math.Ceiling(maxTemp)) : Math.Truncate(maxTemp);
            thresholdParam.Precipitation = precipitation;
            return thresholdParam;
        }
    }
}
