/*
 * Holds static lookup tables that tie phenomenon identifier strings to unit symbols, and tie those
 * symbols to UnitsNet or custom unit enums. The tables chain together: DefaultUnits gives an
 * identifier's stored quantity type and unit symbol, MetricUnits or USCustomaryUnits gives a
 * display symbol for the same identifier, and UnitNameTypeMappings turns any of these symbols into
 * an enum value usable for conversion. All ten identifiers in the two display maps appear in
 * DefaultUnits, and every symbol those maps return has an entry in UnitNameTypeMappings. Each
 * table is built once by a static initializer and stays mutable, so any edit made through it is
 * seen process-wide.
 */
using System;
using System.Collections.Generic;
using UnitsNet;
using UnitsNet.Units;
using CustomUnits = Common.Units.CustomUnits.Enums;

#nullable disable
namespace Common.Phenomena.Common;

public static class Constants
{
    /// <summary>
    /// Both maps here use the same ten keys, so a lookup succeeds in one exactly when it succeeds
    /// in the other. Keep them in step when adding an identifier.
    /// </summary>
    public static class PhenomenaUnitMappings
    {
        /// <summary>
        /// The property is getter-only, but the Dictionary it returns is writable, so Add or
        /// indexer writes change the shared table. Keys use the default ordinal, case-sensitive
        /// comparer. Several identifiers share a symbol, such as three mapping to degF, so the map
        /// cannot be inverted to recover an identifier.
        /// </summary>
        public static IDictionary<string, string> USCustomaryUnits { get; } =
            new Dictionary<string, string>
            {
                {
                    "5942441e-290d-3b17-b9f5-976ac306a9ac", "inHg"
                },
                {
                    "ecaebe94-8ad8-321b-ac35-becc9c6961d3", "degF"
                },
                {
                    "8e403445-68ff-3148-b222-ea09ae42ade4", "mi h-1"
                },
                {
                    "9a8a15d0-2740-3e21-98ec-9857cf94264e", "mi h-1"
                },
                {
                    "ec0dbff4-417e-396e-a486-348ebdd7f26c", "degF"
                },
                {
                    "a2616eb6-fedf-348f-beeb-329db55fb848", "degF"
                },
                {
                    "18324bba-cf1a-306f-86c7-3e8125cd73bd", "in"
                },
                {
                    "abf4dc15-6a36-3414-9d92-935c545c9dae", "in"
                },
                {
                    "ce1707c8-7ca1-357c-89ff-1ddd792b5804", "in"
                },
                {
                    "8364729a-307d-3da5-b9af-45c12eabc309", "in"
                }
            };

        /// <summary>
        /// For every key, the value here equals the symbol DefaultUnits gives for that key. For
        /// example, 5942441e… yields hPa here and Hectopascal there, and 18324bba… yields mm in
        /// both. A metric display therefore needs no numeric conversion, while the US value, such
        /// as inHg, must be converted from the stored hPa.
        /// </summary>
        public static IDictionary<string, string> MetricUnits { get; } =
            new Dictionary<string, string>
            {
                {
                    "5942441e-290d-3b17-b9f5-976ac306a9ac", "hPa"
                },
                {
                    "ecaebe94-8ad8-321b-ac35-becc9c6961d3", "degC"
                },
                {
                    "8e403445-68ff-3148-b222-ea09ae42ade4", "km h-1"
                },
                {
                    "9a8a15d0-2740-3e21-98ec-9857cf94264e", "km h-1"
                },
                {
                    "ec0dbff4-417e-396e-a486-348ebdd7f26c", "degC"
                },
                {
                    "a2616eb6-fedf-348f-beeb-329db55fb848", "degC"
                },
                {
                    "18324bba-cf1a-306f-86c7-3e8125cd73bd", "mm"
                },
                {
                    "abf4dc15-6a36-3414-9d92-935c545c9dae", "mm"
                },
                {
                    "ce1707c8-7ca1-357c-89ff-1ddd792b5804", "mm"
                },
                {
                    "8364729a-307d-3da5-b9af-45c12eabc309", "mm"
                }
            };
    }

    public static class PhenomenaStreams
    {
        public static class UnitMappings
        {
            /// <summary>
            /// This is a public static field rather than a readonly property, so it can be
            /// reassigned or edited in place. Each tuple pairs a UnitsNet QuantityType with a unit
            /// symbol, and every symbol listed is a key in UnitNameTypeMappings. The two
            /// light-intensity entries carry QuantityType.Undefined, and their symbols resolve to
            /// custom LightIntensityUnit enums rather than UnitsNet ones. The area-density entry
            /// spells "kg m-2" literally, so changing UnitOfMeasure.KilogramsPerSquareMeter will
            /// not update it.
            /// </summary>
            public static IDictionary<string, (QuantityType, string)> DefaultUnits =
                new Dictionary<string, (QuantityType, string)>
                {
                    {
                        "ecaebe94-8ad8-321b-ac35-becc9c6961d3", (QuantityType.Temperature,
                            UnitOfMeasure.DegreesCelsius)
                    },
                    {
                        "8e403445-68ff-3148-b222-ea09ae42ade4", (QuantityType.Speed,
                            UnitOfMeasure.KilometersPerHour)
                    },
                    {
                        "abf4dc15-6a36-3414-9d92-935c545c9dae", (QuantityType.Length,
                            UnitOfMeasure.Millimeters)
                    },
                    {
                        "05c9d0fd-e669-38cb-9e01-ca2bc9c0dcda", (QuantityType.AreaDensity,
                            "kg m-2")
                    },
                    {
                        "ce1707c8-7ca1-357c-89ff-1ddd792b5804", (QuantityType.Length,
                            UnitOfMeasure.Millimeters)
                    },
                    {
                        "8364729a-307d-3da5-b9af-45c12eabc309", (QuantityType.Length,
                            UnitOfMeasure.Millimeters)
                    },
                    {
                        "18324bba-cf1a-306f-86c7-3e8125cd73bd", (QuantityType.Length,
                            UnitOfMeasure.Millimeters)
                    },
                    {
                        "bd26abf9-fd85-380e-892d-a6d32bb58717", (QuantityType.Ratio,
                            UnitOfMeasure.Percentage)
                    },
                    {
                        "72c9f478-c7d7-3997-b759-03fbf39a337a", (QuantityType.Ratio,
                            UnitOfMeasure.Percentage)
                    },
                    {
                        "447fbc5f-8efb-34c4-842c-5aa25bcd1678", (QuantityType.Ratio,
                            UnitOfMeasure.Percentage)
                    },
                    {
                        "5942441e-290d-3b17-b9f5-976ac306a9ac", (QuantityType.Pressure,
                            UnitOfMeasure.Hectopascal)
                    },
                    {
                        "b634309a-8ef4-3d50-adfe-f5e16b40148d", (QuantityType.Pressure,
                            UnitOfMeasure.KiloPascal)
                    },
                    {
                        "35268e0f-cc7a-3650-8c9a-f38403ba806c", (QuantityType.Angle,
                            UnitOfMeasure.Degree)
                    },
                    {
                        "ec0dbff4-417e-396e-a486-348ebdd7f26c", (QuantityType.Temperature,
                            UnitOfMeasure.DegreesCelsius)
                    },
                    {
                        "a2616eb6-fedf-348f-beeb-329db55fb848", (QuantityType.Temperature,
                            UnitOfMeasure.DegreesCelsius)
                    },
                    {
                        "9a8a15d0-2740-3e21-98ec-9857cf94264e", (QuantityType.Speed,
                            UnitOfMeasure.KilometersPerHour)
                    },
                    {
                        "8dfd668a-f5b3-3415-8401-80df1e91d471", (QuantityType.Undefined,
                            UnitOfMeasure.MicromolesPerSquareMeterPerSecond)
                    },
                    {
                        "d6898e61-ae05-3bfb-a35e-876614e0ab56", (QuantityType.Undefined,
                            UnitOfMeasure.MolesPerSquareMeterPerDay)
                    },
                    {
                        "9ef2768a-78fa-3bef-a7c6-59aeb2813f2b", (QuantityType.Irradiance,
                            UnitOfMeasure.WattPerSquareMeter)
                    }
                };

            /// <summary>
            /// Lookups ignore case under invariant culture, so "DEGC" or "KM H-1" find the same
            /// entries as "degC" and "km h-1". Values are typed IConvertible because they come from
            /// unrelated enum types, so callers must test or cast to the concrete unit enum. The
            /// collection initializer calls Add, so a duplicate key, including one differing only
            /// by case, throws while the type initializes and leaves UnitMappings unusable. Note
            /// that "mm h-1" resolves to a SpeedUnit, not a length.
            /// </summary>
            public static IDictionary<string, IConvertible> UnitNameTypeMappings =
                new Dictionary<string, IConvertible>(StringComparer.InvariantCultureIgnoreCase)
                {
                    { UnitOfMeasure.DegreesCelsius, TemperatureUnit.DegreeCelsius },
                    { UnitOfMeasure.DegreesFahrenheit, TemperatureUnit.DegreeFahrenheit },
                    { UnitOfMeasure.Hectopascal, PressureUnit.Hectopascal },
                    { UnitOfMeasure.InchesOfMercury, PressureUnit.InchOfMercury },
                    { UnitOfMeasure.Metres, LengthUnit.Meter },
                    { UnitOfMeasure.Centimeters, LengthUnit.Centimeter },
                    { UnitOfMeasure.Millimeters, LengthUnit.Millimeter },
                    { UnitOfMeasure.Inches, LengthUnit.Inch },
                    { UnitOfMeasure.MillimetersPerHour, SpeedUnit.MillimeterPerHour },
                    {
                        UnitOfMeasure.KilogramsPerSquareMeter, AreaDensityUnit.KilogramPerSquareMeter
                    },
// Percentage
                    {
                        UnitOfMeasure.Percentage, RatioUnit.Percent
                    },
                    { UnitOfMeasure.KiloPascal, PressureUnit.Kilopascal },
                    {
                        UnitOfMeasure.MicromolesPerSquareMeterPerSecond, CustomUnits.LightIntensityUnit.MicromolPerSquareMeterPerSecond
                    },
                    {
                        UnitOfMeasure.WattPerSquareMeter, IrradianceUnit.WattPerSquareMeter
                    },
                    {
                        UnitOfMeasure.MolesPerSquareMeterPerDay,
                        CustomUnits.LightIntensityUnit.MolesPerSquareMeterPerDay
                    },
                    { UnitOfMeasure.Days, DurationUnit.Day },
                    { UnitOfMeasure.Hours, DurationUnit.Hour },
                    { UnitOfMeasure.Minutes, DurationUnit.Minute },
                    { UnitOfMeasure.Seconds, DurationUnit.Second },
                    { UnitOfMeasure.MilesPerHour, SpeedUnit.MilePerHour },
                    { UnitOfMeasure.KilometersPerHour, SpeedUnit.KilometerPerHour },
                    { UnitOfMeasure.Degree, AngleUnit.Degree },
                    {
                        UnitOfMeasure.DavisWetnessScale, CustomUnits.WetnessScaleUnit.DavisWetnessScale
                    }
                };
        }

        /// <summary>
        /// These are const, so their values are copied into referencing code at compile time, and
        /// changing one requires rebuilding dependents. They also serve as dictionary keys and
        /// values above. Exact spacing matters, as in "km h-1" with single spaces, because only
        /// UnitNameTypeMappings ignores case and none of the tables ignore whitespace.
        /// </summary>
        public static class UnitOfMeasure
        {
            public const string DegreesCelsius       = "degC";
            public const string DegreesFahrenheit    = "degF";
            public const string Hectopascal          = "hPa";
            public const string InchesOfMercury      = "inHg";
            public const string Metres               = "m";
            public const string Centimeters          = "cm";
            public const string Millimeters          = "mm";
            public const string Inches               = "in";
            public const string MillimetersPerHour   = "mm h-1";
            public const string KilogramsPerSquareMeter = "kg m-2";
            public const string Percentage           = "%";
            public const string MicromolesPerSquareMeterPerSecond = "umol m-2 s-1";
            public const string WattPerSquareMeter   = "W m-2";
            public const string MolesPerSquareMeterPerDay = "mol m-2 d-1";
            public const string Days                 = "d";
            public const string Hours                = "h";
            public const string Minutes              = "min";
            public const string Seconds              = "s";
            /// <summary>
            /// The angle symbol is "degree", kept distinct from the temperature symbols degC and
            /// degF so each resolves to a different enum.
            /// </summary>
            public const string Degree               = "degree";
            public const string MilesPerHour         = "mi h-1";
            public const string KilometersPerHour    = "km h-1";
            public const string KiloPascal           = "kPa";
            /// <summary>
            /// This symbol contains spaces, and it resolves to a custom WetnessScaleUnit rather
            /// than a UnitsNet enum.
            /// </summary>
            public const string DavisWetnessScale    = "davis wetness scale";
        }
    }

    /// <summary>
    /// Nested only to group related labels. Nothing in the tables above refers to it.
    /// </summary>
    public static class Phenomena
    {
        public static class MeasurementTypes
        {
            /// <summary>
            /// These are lowercase string labels. No table in this file uses them, so how they are
            /// compared depends on the code that reads them.
            /// </summary>
            public const string Absolute = "absolute";
            public const string Delta    = "delta";
        }
    }
}
