using CybeTra.Core.Models.GrowingConditions;
using PhenomenaIds = global::Common.Phenomena.Common.PhenomenaMappings;

namespace CybeTra.Core.Common
{
    /// <summary>
    /// App-wide settings. The nested DateTime class hides System.DateTime inside this class, so
    /// the system type is written out in full here.
    /// </summary>
    public static class Constants
    {
        public const string YieldSupportPage = "https://support.example/hc/en-gb";

        /// <summary>
        /// The TextResources keys are the prefix followed by the English day name.
        /// </summary>
        private static IReadOnlyDictionary<DayOfWeek, string> DayOfWeekKeys(string keyPrefix)
        {
            return Enum.GetValues<DayOfWeek>().ToDictionary(day => day, day => keyPrefix + day);
        }

        public static class Connectivity
        {
            public static readonly TimeSpan ToastDuration = TimeSpan.FromSeconds(3);
            public static readonly System.Drawing.Color ToastTextColor = System.Drawing.Color.White;
            public static readonly System.Drawing.Color ToastBackgroundColor = System.Drawing.Color.FromArgb(0x1F, 0x20, 0x41);
            public static readonly System.Drawing.Color ToastActionButtonTextColor = System.Drawing.Color.FromArgb(0x4A, 0x90, 0xE2);
        }

        public static class Locations
        {
            /// <summary>
            /// The phenomena the locations list can be filtered by, in the order the filters are
            /// shown; they match the units asked for with the latest readings.
            /// </summary>
            public static readonly IReadOnlyList<string> SupportedPhenomenaFilters = new[]
            {
                PhenomenaMappings.TemperatureId,
                PhenomenaMappings.RainfallId,
                PhenomenaMappings.WindSpeedId,
                PhenomenaMappings.DeltaTId
            };

            public const string DefaultPhenomenaFilterId = PhenomenaMappings.TemperatureId;

            public static readonly TimeSpan LatestReadingsErrorToastDuration = TimeSpan.FromSeconds(5);
        }

        public static class DateTime
        {
            /// <summary>
            /// Stands for "never retrieved".
            /// </summary>
            public static readonly System.DateTime DefaultTimelineDataLastRetrievedDate = System.DateTime.MinValue;
            public static readonly System.DateTime DefaultWeatherForecastDataLastRetrievedDate = System.DateTime.MinValue;
            public const int MillisecondsInSecond = 1000;

            public static class Formatting
            {
                /// <summary>
                /// Day and month without a year, e.g. "01-Nov" or "1-Nov".
                /// </summary>
                public static readonly string[] DateMonthFormats = { "dd-MMM", "d-MMM" };
            }
        }

        public static class Charts
        {
            /// <summary>
            /// Intervals for US customary units where the metric one would not fit (inches, inHg,
            /// degF); every other phenomenon keeps its mapping's interval in both systems.
            /// </summary>
            private static readonly Dictionary<string, double> USChartIntervals = new()
            {
                { PhenomenaIds.Rain, 0.1 },
                { PhenomenaIds.WaterBalance, 0.1 },
                { PhenomenaIds.Etc, 0.1 },
                { PhenomenaIds.Eto, 0.1 },
                { PhenomenaIds.BarometricPressure, 0.2 },
                { PhenomenaIds.AirTemperature, 5 },
                { PhenomenaIds.SoilTemperature, 2 },
                { PhenomenaIds.DeltaT, 2 },
            };

            /// <summary>
            /// The axis step for a phenomenon, by its readable or GUID id; 1 when it has none.
            /// </summary>
            public static double GetChartInterval(UnitSystem unitSystem, string phenomenaId)
            {
                var mapping = PhenomenaMappings.Mappings.Values.FirstOrDefault(m => m.PhenomenaId == phenomenaId || m.StandardPhenomenaId == phenomenaId);
                var standardPhenomenaId = mapping?.StandardPhenomenaId ?? phenomenaId;

                if (unitSystem == UnitSystem.US && standardPhenomenaId != null && USChartIntervals.TryGetValue(standardPhenomenaId, out var usInterval))
                {
                    return usInterval;
                }

                return mapping?.DefaultChartInterval ?? 1d;
            }

            /// <summary>
            /// Translation keys of the weekday axis labels, e.g. "ChartDayLabelMonday".
            /// </summary>
            public static readonly IReadOnlyDictionary<DayOfWeek, string> ChartDailyLabelDayOfTheWeekMapping = DayOfWeekKeys("ChartDayLabel");
        }

        public static class WeatherForecast
        {
            /// <summary>
            /// Translation keys of the forecast day names, e.g. "WeatherForecastLabelMonday".
            /// </summary>
            public static readonly IReadOnlyDictionary<DayOfWeek, string> WeatherForecastLabelDayOfTheWeekMapping = DayOfWeekKeys("WeatherForecastLabel");
        }

        public static class Id
        {
            public static class Phenomena
            {
                public const string BarometricPressureId = PhenomenaIds.BarometricPressure;
                public const string DailyPrecipitationId = PhenomenaIds.Rain;
                public const string DeltaTId = PhenomenaIds.DeltaT;
                public const string LeafWetnessId = PhenomenaIds.LeafWetness;
                public const string RelativeHumidityId = PhenomenaIds.RelativeHumidity;
                public const string SoilMoistureId = PhenomenaIds.SoilMoisture;
                public const string SoilTemperatureId = PhenomenaIds.SoilTemperature;
                public const string TemperatureId = PhenomenaIds.AirTemperature;
                public const string VpdId = PhenomenaIds.VPD;
                public const string WaterBalanceId = PhenomenaIds.WaterBalance;
                public const string WindDirectionId = PhenomenaIds.WindDirection;
                public const string WindSpeedId = PhenomenaIds.WindSpeed;
            }
        }
    }

    public static class UserPreferenceKeysConstants
    {
        public const string UnitSystem = "UnitSystem";
    }

    public static class NavigationParameterConstants
    {
        public const string RequiresDataRefresh = "RequiresDataRefresh";
    }

    /// <summary>
    /// The app's own preference ids (not the platform's Preferences store).
    /// </summary>
    public static class Preferences
    {
        public static class UnitSystem
        {
            public const string Id = UserPreferenceKeysConstants.UnitSystem;
        }
    }
}
