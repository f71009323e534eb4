/*
 * Defines the shared enumerations the core library uses for settings, tile and reading kinds,
 * entity statuses, sort orders and units. It also holds per-screen visual states, nested under
 * VisualStates by screen. The file has no logic, but enum values are plain integers: aliased
 * members share a value, and the first member of any enum without explicit numbers is its default.
 */
namespace CybeTra.Core.Common
{

public enum AppOrientation
{
    Portrait,
    Landscape
}

public enum AppVersionStatus
{
    /// <summary>
    /// These values follow the negative, zero or positive sign of CompareTo. A comparison result
    /// passed through Math.Sign can therefore be cast straight to this enum.
    /// </summary>
    Earlier = -1,
    Same = 0,
    Later = 1,
}

public enum CalendarViewMode
{
    RainAndTemp,
    RainOnly,
    /// <summary>
    /// RainAndTemperature and Weekly both hold 0, and RainPredictions holds 1, so they compare
    /// equal to the members they alias. ToString on a shared value may return any of its names, so
    /// don't rely on it for display or round-tripping.
    /// </summary>
    RainAndTemperature = RainAndTemp,
    RainPredictions = RainOnly,
    Weekly = RainAndTemp,
}

public enum ChartAxisType
{
    Primary,
    Secondary
}

public enum CustomMapPinType
{
    Generic,
    Place,
    SavedPin,
    SearchResult
}

public enum DailyTileReadingType
{
    Past24H,
    Next24H,
    DailyTomorrow,
    DailyToday,
    SinceDayStart
}

public enum PrecipitationRangeType
{
    Lower,
    Less,
    Between,
    Greater
}

/// <summary>
/// Inside CybeTra.Core.Common and the namespaces nested in it, this name hides System.Environment.
/// Code there must write System.Environment to reach the system class.
/// </summary>
public enum Environment
{
    Dev,
    Sit,
    Uat,
    Prod
}

public enum EventCreator
{
    RalveVioMobile
}

public enum EventType
{
    UserLoggedIn
}

public enum ExtremeTemperatures
{
    Unknown,
    Hot,
    Cold
}

public enum FarmEntityStatus
{
    /// <summary>
    /// Unknown comes first, so it takes 0. That makes it the value of default(FarmEntityStatus) and
    /// of any unassigned field of this type.
    /// </summary>
    Unknown,
    Inactive,
    ReadyToInstall,
    Active,
    Installed,
    AssessmentInProgress,
    AssessmentComplete,
    New,
    InProgress,
    GatewayInstalled,
    Deleted,
    InternalVerificationComplete,
    Disabled,
}

public enum GrowingConditionsSegments
{
    PastSevenDays,
    NextSevenDays,
    Next180Days,
}

public enum ImageSource
{
    ByteArray,
    FullImageUrl,
    ThumbnailUrl
}

public enum StandardOperatingProceduresItemType
{
    Value,
    Total
}

public enum PhenomenaStreamReadingFrequency
{
    Raw,
    Hourly,
    Daily,
}

public enum PhenomenaStreamReadingType
{
    Average,
    Range,
    Sum,
}

namespace VisualStates
{
    namespace DetailedCharts
    {
        /// <summary>
        /// Each DataAvailability below is a separate type in its own nested namespace. A file that
        /// imports more than one of these namespaces must qualify the name.
        /// </summary>
        public enum DataAvailability
        {
            Loading,
            Loaded,
            LoadError,
            Available = Loaded,
            NotAvailable = LoadError
        }
    }

    namespace GrowingConditions
    {
        namespace Charts
        {
            public enum DataAvailability
            {
                Base,
                Loading,
                Loaded,
                LoadError,
                Unknown = Loading,
                HasData = Loaded,
                Unavailable = LoadError
            }
        }
    }

    namespace Locations
    {
        public enum BlockAndPlantings
        {
            Block,
            BlockWithPlanting,
            /// <summary>
            /// None and BlockOnly both equal Block (0), so a switch can only match one of the
            /// three.
            /// </summary>
            None = Block,
            BlockOnly = Block,
            HasPlantings = BlockWithPlanting
        }

        public enum DataAvailability
        {
            Loading,
            Loaded,
            LoadError,
            Available = Loaded
        }

        public enum LatestReading
        {
            None,
            HasReading,
            HasExtremeHighReading,
            HasExtremeLowReading,
            HasOutdatedReading,
            Error,
            Incorrect,
            NotConfigured,
            Normal = HasReading,
            ExtremeHigh = HasExtremeHighReading,
            ExtremeLow = HasExtremeLowReading
        }
        
        public enum SearchLocations
        {
            None,
            Results,
            NoResults
        }

        public enum SelectLocation
        {
            Selected,
            Selecting,
            SelectionError
        }
    }

    namespace SiteSelector
    {
        public enum DataAvailability
        {
            Loading,
            Loaded,
            LoadError,
            NotLoaded = Loading
        }

        public enum SelectSite
        {
            Selected,
            Selecting,
            SwitchingSite = Selecting
        }
    }

    namespace StandardOperatingProcedures
    {
        public enum DataAvailability
        {
            /// <summary>
            /// LoadError is listed first here, so the default value is an error rather than a
            /// loading state.
            /// </summary>
            LoadError,
            Loaded,
            LoadedNothing
        }
    }

    namespace StandardOperatingProceduresHourlyData
    {
        public enum DataAvailability
        {
            LoadError,
            Loaded,
            Loading,
            DataLoadingError = LoadError,
            HasData = Loaded
        }
    }

    namespace WeatherForecast
    {
        public enum DataAvailability
        {
            Base,
            InitialLoad,
            Loaded,
            LoadedNothing,
            InitialLoadError,
            RefreshingData,
            RefreshingError
        }
    }
}

public enum TileType
{
    /// <summary>
    /// The explicit numbers fix each tile's value, so reordering or inserting members does not
    /// renumber the others. Unknown = 0 is the default.
    /// </summary>
    Unknown = 0,
    AirTemperature = 1,
    RelativeHumidity = 2,
    BarometricPressure = 3,
    DeltaT = 4,
    RainPast24H = 5,
    RainNext24H = 6,
    RainDailyTomorrow = 7,
    EtPast24H = 8,
    EtoPast24H = 9,
    EtNext24H = 10,
    EtDailyTomorrow = 11,
    EtDailyToday = 12,
    SoilMoisture = 13,
    SoilTemperature = 14,
    LeafWetness = 15,
    VapourPressureDeficit = 16,
    WaterBalancePast24H = 17,
    WaterBalanceNext24H = 18,
    WaterBalanceDailyTomorrow = 19,
    Wind = 20,
    WindDirection = 21,
    RainSinceDayStart = 22,
}

public enum PhenomenaSortOrder
{
    NotSpecified,
    Highest,
    Lowest,
    AlphabeticalAsc,
    AlphabeticalDesc,
    /// <summary>
    /// None equals NotSpecified (0), so both mean no chosen order.
    /// </summary>
    None = NotSpecified
}

public enum EditOptionspageFlow
{
    FromToday,
    From180Days,
    /// <summary>
    /// FromGrowingConditions has the same value as FromToday, so code comparing values cannot tell
    /// these two flows apart.
    /// </summary>
    FromGrowingConditions = FromToday
}

public enum SeriesToPopulate
{
    Primary,
    Secondary,
    Tertiary
}

public enum UnitSystem
{
    Metric,
    US
}

public enum Units
{
    Cm
}

public enum StaticGoogleMapTypes
{
    Roadmap,
    Satellite,
    Hybrid,
    Terrain
}
public enum TextStyle
{
    None,
    Bold
}
}
