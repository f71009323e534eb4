/*
 * Holds the lookup tables for phenomena ids: name and GUID id constants, number format strings
 * with matching rounding digits, lower-cased stream-name prefixes, two sets of ids that carry a
 * depth, a full mapping table to PhenomenaMapping entries, and a smaller table from id to
 * PhenomenaType. Everything is built once in the static initializer, in textual order. The
 * prefixes must be declared above MappingTypes, because that table uses three of them as keys. A
 * null key or a duplicate key in either dictionary initializer throws, and the class then fails to
 * load.
 */
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using System.Collections.Generic;

namespace CybeTra.Core.Models.GrowingConditions
{
    /// <summary>
    /// Lookup tables keyed by phenomena id. Older readable names and newer GUID ids both appear as
    /// keys, and both forms must be kept.
    /// </summary>
    public static class PhenomenaMappings
    {
        /// <summary>
        /// GUID-form key in Mappings. Its entry's StandardPhenomenaId is this same string, so a
        /// lookup by either form lands on the same entry.
        /// </summary>
        public const string DeltaTId = "a2616eb6-fedf-348f-beeb-329db55fb848";
        /// <summary>
        /// Readable-name key. Dictionary lookups here use the default ordinal, case-sensitive
        /// comparer, so the case and spaces must match exactly.
        /// </summary>
        public const string EtcId = "ETc";
        public const string EtoHourlyId = "ETo Hourly";
        /// <summary>
        /// Appears only in MappingTypes, not in Mappings. An indexer lookup in Mappings with this
        /// key throws KeyNotFoundException, and TryGetValue returns false.
        /// </summary>
        public const string GrowthStage = "Growth Stage";
        public const string HumidityId = "Relative Humidity";
        public const string LeafWetnessId = "Leaf Wetness";
        public const string PressureId = "Barometric Pressure";
        /// <summary>
        /// Differs only in case from RainStreamsNamePrefix ("rain"). Under the case-sensitive
        /// comparers, the two strings are different keys.
        /// </summary>
        public const string RainfallId = "Rain";

        /// <summary>
        /// Listed in Mappings with PhenomenaType.Rain, the same type as RainfallId, but absent from
        /// MappingTypes.
        /// </summary>
        public const string RainProbabilityId = "Rain Probability";
        /// <summary>
        /// Key in Mappings and OldPhenomenaWithDepth. MappingTypes uses the lower-cased prefix
        /// instead, so "Soil Moisture" finds nothing in MappingTypes.
        /// </summary>
        public const string SoilMoistureId = "Soil Moisture";
        /// <summary>
        /// Same split as soil moisture: this exact string in Mappings and OldPhenomenaWithDepth,
        /// and "soil temperature" in MappingTypes.
        /// </summary>
        public const string SoilTempId = "Soil Temperature";
        public const string TemperatureId = "Temperature";

        /// <summary>
        /// Format strings are standard .NET numeric formats; the rounding constants give the
        /// matching decimal places.
        /// </summary>
        public const string ZeroDecimalPlacesFormat = "F0";
        /// <summary>
        /// "F2" is fixed-point with two decimals and rounds the value, for example 2.456 becomes
        /// "2.46". The decimal separator follows the current culture.
        /// </summary>
        public const string TwoDecimalPlacesFormat = "F2";
        public const int TwoDecimalPlacesRounding = 2;
        /// <summary>
        /// Pairs with ZeroDecimalPlacesFormat, so rounding to 0 digits and formatting with "F0"
        /// give the same figure.
        /// </summary>
        public const int ZeroDecimalPlacesRounding = 0;
        /// <summary>
        /// Has no matching format constant in this class.
        /// </summary>
        public const int FiveDecimalPlacesRounding = 5;

        /// <summary>
        /// GUID-form key, like DeltaTId. Its entry's StandardPhenomenaId equals the key.
        /// </summary>
        public const string VapourPressureDeficitId = "b634309a-8ef4-3d50-adfe-f5e16b40148d";
        public const string WaterBalanceId = "Water Balance";

        /// <summary>
        /// Shares PhenomenaType.Wind with WindSpeedId in both tables, so the type alone does not
        /// tell speed from direction.
        /// </summary>
        public const string WindDirectionId = "Wind Direction";
        public const string WindSpeedId = "Wind Speed";

        /// <summary>
        /// Used by ten of the fifteen Mappings entries. For example, 12.345 formats as "12.3".
        /// </summary>
        public const string OneDecimalPlaceFormat = "F1";
        /// <summary>
        /// Not used by any entry in Mappings.
        /// </summary>
        public const string ThreeDecimalPlaceFormat = "F3";

        /// <summary>
        /// Lower-cased names used as stream-name prefixes; the Rain and Wind prefixes follow the
        /// enum names, so renaming those enum members changes them.
        /// </summary>
        public static readonly string LeafWetnessStreamsNamePrefix = LeafWetnessId.ToLower();
        /// <summary>
        /// Evaluates to "rain", taken from the enum member name and not from RainfallId.
        /// </summary>
        public static readonly string RainStreamsNamePrefix = PhenomenaType.Rain.ToString().ToLower();
        /// <summary>
        /// Evaluates to "soil moisture". The space is kept, because only the case changes.
        /// </summary>
        public static readonly string SoilMoistureStreamsNamePrefix = SoilMoistureId.ToLower();
        /// <summary>
        /// Evaluates to "soil temperature". It is a key in MappingTypes in place of SoilTempId.
        /// </summary>
        public static readonly string SoilTempStreamsNamePrefix = SoilTempId.ToLower();
        /// <summary>
        /// Evaluates to "wind". Neither this string nor "rain" is a key in MappingTypes.
        /// </summary>
        public static readonly string WindStreamsNamePrefix = PhenomenaType.Wind.ToString().ToLower();
        /// <summary>
        /// GUID ids of phenomena that carry a depth. The soil moisture, soil temperature and leaf
        /// wetness mappings below point to these ids, which makes this set the new-id counterpart
        /// of OldPhenomenaWithDepth.
        /// </summary>
        public static HashSet<string> PhenomenaWithDepth = new()
        {
            "447fbc5f-8efb-34c4-842c-5aa25bcd1678",
            "ec0dbff4-417e-396e-a486-348ebdd7f26c",
            "bd26abf9-fd85-380e-892d-a6d32bb58717"
        };

        /// <summary>
        /// Readable-name counterpart of PhenomenaWithDepth. HashSet uses its default case-sensitive
        /// comparer, so the lower-cased stream prefixes do not match these entries.
        /// </summary>
        public static HashSet<string> OldPhenomenaWithDepth = new()
        {
            SoilMoistureId,
            SoilTempId,
            LeafWetnessId
        };

        /// <summary>
        /// Maps each id to its type, display format and default chart interval. An id missing from
        /// this table gets no display format in WeatherLocation.
        /// </summary>
        public static IDictionary<string, PhenomenaMapping> Mappings { get; } =
            new Dictionary<string, PhenomenaMapping>
            {
                {
                    DeltaTId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = DeltaTId,
                            StandardPhenomenaId = DeltaTId,
                            PhenomenaType = PhenomenaType.DeltaT,
                            DisplayFormat = OneDecimalPlaceFormat,
                            DefaultChartInterval = 1
                        }
                },
                {
                    PressureId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = PressureId,
                            StandardPhenomenaId = "5942441e-290d-3b17-b9f5-976ac306a9ac",
                            PhenomenaType = PhenomenaType.BarometricPressure,
                            IsAccumulated = false,
                            DisplayFormat = OneDecimalPlaceFormat,
                            DefaultChartInterval = 5
                        }
                },
                {
                    LeafWetnessId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = LeafWetnessId,
                            StandardPhenomenaId = "bd26abf9-fd85-380e-892d-a6d32bb58717",
                            PhenomenaType = PhenomenaType.LeafWetness,
                            IsAccumulated = false,
                            DisplayFormat = OneDecimalPlaceFormat,
                            DefaultChartInterval = 5
                        }
                },
                {
                    RainfallId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = RainfallId,
                            StandardPhenomenaId = "abf4dc15-6a36-3414-9d92-935c545c9dae", // Rainfall
                            PhenomenaType = PhenomenaType.Rain,
                            IsAccumulated = false,
                            DisplayFormat = TwoDecimalPlacesFormat,
                            DefaultChartInterval = 1
                        }
                },
                {
                    HumidityId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = HumidityId,
                            StandardPhenomenaId = "72c9f478-c7d7-3997-b759-03fbf39a337a", // Relative Humidity
                            PhenomenaType = PhenomenaType.RelativeHumidity,
                            IsAccumulated = false,
                            DisplayFormat = OneDecimalPlaceFormat,
                            DefaultChartInterval = 10
                        }
                },
                {
                    TemperatureId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = TemperatureId,
                            StandardPhenomenaId = "ecaebe94-8ad8-321b-ac35-becc9c6961d3", // Air Temperature
                            PhenomenaType = PhenomenaType.Temperature,
                            IsAccumulated = false,
                            DisplayFormat = OneDecimalPlaceFormat,
                            DefaultChartInterval = 2
                        }
                },
                {
                    WindSpeedId,
                    new PhenomenaMapping
                    {
                        PhenomenaId = WindSpeedId,
                        StandardPhenomenaId = "8e403445-68ff-3148-b222-ea09ae42ade4",
                        PhenomenaType = PhenomenaType.Wind,
                        IsAccumulated = false,
                        DisplayFormat = OneDecimalPlaceFormat,
                        DefaultChartInterval = 5
                    }
                },
                {
                    WindDirectionId,
                    new PhenomenaMapping
                    {
                        PhenomenaId = WindDirectionId,
                        StandardPhenomenaId = "35268e0f-cc7a-3650-8c9a-f38403ba806c",
                        PhenomenaType = PhenomenaType.Wind,
                        DisplayFormat = OneDecimalPlaceFormat,
                        DefaultChartInterval = 5
                    }
                },
                {
                    SoilMoistureId,
                    new PhenomenaMapping
                    {
                        PhenomenaId = SoilMoistureId,
                        StandardPhenomenaId = "447fbc5f-8efb-34c4-842c-5aa25bcd1678",
                        PhenomenaType = PhenomenaType.SoilMoisture,
                        DisplayFormat = OneDecimalPlaceFormat,
                        DefaultChartInterval = 2
                    }
                },
                {
                    SoilTempId,
                    new PhenomenaMapping
                    {
                        PhenomenaId = SoilTempId,
                        StandardPhenomenaId = "ec0dbff4-417e-396e-a486-348ebdd7f26c",
                        PhenomenaType = PhenomenaType.SoilTemp,
                        DisplayFormat = OneDecimalPlaceFormat,
                        DefaultChartInterval = 1
                    }
                },
                {
                    EtcId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = EtcId,
                            StandardPhenomenaId = "8364729a-307d-3da5-b9af-45c12eabc309",
                            PhenomenaType = PhenomenaType.Etc,
                            DisplayFormat = TwoDecimalPlacesFormat
                        }
                },
                {
                    EtoHourlyId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = EtoHourlyId,
                            StandardPhenomenaId = "ce1707c8-7ca1-357c-89ff-1ddd792b5804",
                            PhenomenaType = PhenomenaType.Eto,
                            DisplayFormat = TwoDecimalPlacesFormat
                        }
                },
                {
                    WaterBalanceId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = WaterBalanceId,
                            StandardPhenomenaId = "18324bba-cf1a-306f-86c7-3e8125cd73bd",
                            PhenomenaType = PhenomenaType.WaterBalance,
                            DisplayFormat = TwoDecimalPlacesFormat,
                            DefaultChartInterval = 1
                        }
                },
                {
                    RainProbabilityId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = RainProbabilityId,
                            StandardPhenomenaId = "6245c51e-435e-3873-8565-7fd87eb75289",
                            PhenomenaType = PhenomenaType.Rain,
                            DisplayFormat = OneDecimalPlaceFormat
                        }
                },
                {
                    VapourPressureDeficitId,
                    new PhenomenaMapping
                        {
                            PhenomenaId = VapourPressureDeficitId,
                            StandardPhenomenaId = VapourPressureDeficitId,
                            PhenomenaType = PhenomenaType.VapourPressureDeficit,
                            DisplayFormat = TwoDecimalPlacesFormat,
                            DefaultChartInterval = 1
                        }
                }
            };

        /// <summary>
        /// Unlike Mappings, leaf wetness and the soil entries are keyed by the lower-cased prefixes
        /// rather than the ids, and Rain Probability is not listed.
        /// </summary>
        public static IDictionary<string, PhenomenaType> MappingTypes { get; } =
            new Dictionary<string, PhenomenaType>
            {
                { DeltaTId, PhenomenaType.DeltaT },
                { EtcId, PhenomenaType.Etc },
                { EtoHourlyId, PhenomenaType.Eto },
                { GrowthStage, PhenomenaType.GrowthStage },
                { HumidityId, PhenomenaType.RelativeHumidity },
                { LeafWetnessStreamsNamePrefix, PhenomenaType.LeafWetness },
                { PressureId, PhenomenaType.BarometricPressure },
                { RainfallId, PhenomenaType.Rain },

                { SoilMoistureStreamsNamePrefix, PhenomenaType.SoilMoisture },
                { SoilTempStreamsNamePrefix, PhenomenaType.SoilTemp },
                { TemperatureId, PhenomenaType.Temperature },
                { VapourPressureDeficitId, PhenomenaType.VapourPressureDeficit },
                { WaterBalanceId, PhenomenaType.WaterBalance },

                { WindSpeedId, PhenomenaType.Wind },
                { WindDirectionId, PhenomenaType.Wind }
            };

        /// <summary>
        /// Display and chart settings for one phenomena. This type declares its own PhenomenaType,
        /// which hides the derived one on BasePhenomenaStream.
        /// </summary>
        public class PhenomenaMapping : BasePhenomenaStream
        {
            /// <summary>
            /// Nullable because the Etc, ETo Hourly and Rain Probability entries leave it unset.
            /// The other entries use 1, 2, 5 or 10.
            /// </summary>
            public double? DefaultChartInterval { get; set; }

            /// <summary>
            /// No entry in Mappings sets this, so it is null on every table entry and on clones
            /// made from them.
            /// </summary>
            public string DisplayUnit { get; set; }

            /// <summary>
            /// A .NET numeric format string. Every entry in Mappings sets one, either "F1" or "F2".
            /// </summary>
            public string DisplayFormat { get; set; }

            /// <summary>
            /// Never set in Mappings, so it is null on the shared entries until a clone is given a
            /// value.
            /// </summary>
            public double? Height { get; set; }

            /// <summary>
            /// False on every entry in Mappings, either set explicitly or left at the default.
            /// </summary>
            public bool IsAccumulated { get; set; }

            /// <summary>
            /// Not unique per entry: Rain covers both rainfall and rain probability, and Wind
            /// covers both speed and direction.
            /// </summary>
            public PhenomenaType PhenomenaType { get; set; }

            /// <summary>
            /// For readable-name keys this is a separate GUID. For the soil moisture, soil
            /// temperature and leaf wetness entries it is a member of PhenomenaWithDepth. For
            /// DeltaTId and VapourPressureDeficitId it equals the key.
            /// </summary>
            public string StandardPhenomenaId { get; set; }

            /// <summary>
            /// A shallow copy, so a mapped stream's id and height don't change the shared entry.
            /// </summary>
            public PhenomenaMapping Clone() => (PhenomenaMapping)MemberwiseClone();
        }
    }
}
