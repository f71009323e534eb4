/*
 * Formats chart legend labels for multi-series leaf wetness, soil moisture and soil temperature
 * charts. Each public method supplies its own translation resource key to one private helper. The
 * helper looks up the translated format string and fills placeholder {0} with the sensor height
 * and {1} with the units. A null translate-aware object, or a null translate service, yields null.
 * A null height is formatted as an empty string.
 */
using CybeTra.Core.ViewModels.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class TranslateAwareExtensions
    {
        public static string FormatLeafWetnessMultipleSeriesChartLegendLabel(this ITranslateAware translateAware, double? phenomenaStreamSensorHeight, string units)
        {
            if (translateAware == null)
            {
                return null;
            }

            return translateAware.FormatMultipleSeriesChartLegendLabel(phenomenaStreamSensorHeight, units, "LeafWetnessMultiChartLegendLabelFormat");
        }

        public static string FormatSoilMoistureMultipleSeriesChartLegendLabel(this ITranslateAware translateAware, double? phenomenaStreamSensorHeight, string units)
        {
            if (translateAware == null)
            {
                return null;
            }

            return translateAware.FormatMultipleSeriesChartLegendLabel(phenomenaStreamSensorHeight, units, "SoilMoistureMultiChartLegendLabelFormat");
        }

        public static string FormatSoilTempMultipleSeriesChartLegendLabel(this ITranslateAware translateAware, double? phenomenaStreamSensorHeight, string units)
        {
            if (translateAware == null)
            {
                return null;
            }

            return translateAware.FormatMultipleSeriesChartLegendLabel(phenomenaStreamSensorHeight, units, "SoilTempMultiChartLegendLabelFormat");
        }

        private static string FormatMultipleSeriesChartLegendLabel(this ITranslateAware translateAware, double? phenomenaStreamSensorHeight, string units, string labelFormatTextResource)
        {
            if (translateAware?.TranslateService == null)
            {
                return null;
            }

            // The interpolated height uses the current culture, so 20.5 may render as "20,5". The
            // translated format must be non-null, or string.Format throws.
            return string.Format(translateAware.TranslateService.GetTranslatedString(labelFormatTextResource), $"{phenomenaStreamSensorHeight}", units);
        }
    }
}
