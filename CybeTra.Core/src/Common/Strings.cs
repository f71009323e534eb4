/*
 * Holds string constants: two finished display texts, and in the nested class a long list of keys
 * whose value is the identifier's own spelling. Being const, each value is copied into calling
 * code at compile time, so changing a value needs those callers rebuilt. Because name and value
 * match, renaming one without the other breaks that match.
 */
namespace CybeTra.Core.Common
{
    /// <summary>
    /// Only constants are declared, so callers reach every member through the type name and never
    /// need an instance.
    /// </summary>
    public class Strings
    {
        /// <summary>
        /// Three period characters rather than the single Unicode ellipsis, so any length or width
        /// check counts three characters.
        /// </summary>
        public const string Ellipsis = "...";
        /// <summary>
        /// Finished text for display, unlike the keys in the nested class.
        /// </summary>
        public const string Loading = "Loading...";

        /// <summary>
        /// Every constant here has a value equal to its own name, so a key can be found by
        /// searching for either form. Entries are grouped loosely by name prefix rather than kept
        /// in strict alphabetical order.
        /// </summary>
        public static class TextResources
        {

            public const string BarometricPressureReadingLabel = "BarometricPressureReadingLabel";
            /// <summary>
            /// The seven ChartDayLabel weekday keys are listed alphabetically, Friday first, not in
            /// week order.
            /// </summary>
            public const string ChartDayLabelFriday = "ChartDayLabelFriday";
            public const string ChartDayLabelMonday = "ChartDayLabelMonday";
            public const string ChartDayLabelSaturday = "ChartDayLabelSaturday";
            public const string ChartDayLabelSunday = "ChartDayLabelSunday";
            public const string ChartDayLabelThursday = "ChartDayLabelThursday";
            public const string ChartDayLabelTuesday = "ChartDayLabelTuesday";
            public const string ChartDayLabelWednesday = "ChartDayLabelWednesday";
            /// <summary>
            /// Date picker keys cover a header text plus day, month and year column headers; the
            /// time picker has a header text plus hour and minute column headers.
            /// </summary>
            public const string CustomDatePickerDayColumnHeader = "CustomDatePickerDayColumnHeader";
            public const string CustomDatePickerHeaderText = "CustomDatePickerHeaderText";
            public const string CustomDatePickerMonthColumnHeader = "CustomDatePickerMonthColumnHeader";
            public const string CustomDatePickerYearColumnHeader = "CustomDatePickerYearColumnHeader";
            public const string CustomTimePickerHeaderText = "CustomTimePickerHeaderText";
            public const string CustomTimePickerHourColumnHeader = "CustomTimePickerHourColumnHeader";
            public const string CustomTimePickerMinuteColumnHeader = "CustomTimePickerMinuteColumnHeader";
            /// <summary>
            /// A pair of keys differing only in Am and Pm.
            /// </summary>
            public const string DayChartTimeAxisAmLabelFormat = "DayChartTimeAxisAmLabelFormat";
            public const string DayChartTimeAxisPmLabelFormat = "DayChartTimeAxisPmLabelFormat";
            /// <summary>
            /// Four DaySuffix keys: First, Second, Third and Generic.
            /// </summary>
            public const string DaySuffixFirst = "DaySuffixFirst";
            public const string DaySuffixGeneric = "DaySuffixGeneric";
            public const string DaySuffixSecond = "DaySuffixSecond";
            public const string DaySuffixThird = "DaySuffixThird";
            /// <summary>
            /// Eleven keys follow the Detailed…ChartPageHeaderLabel pattern, listed alphabetically
            /// from AirTemp to Wind.
            /// </summary>
            public const string DetailedAirTempChartPageHeaderLabel = "DetailedAirTempChartPageHeaderLabel";
            public const string DetailedDeltaTChartPageHeaderLabel = "DetailedDeltaTChartPageHeaderLabel";
            public const string DetailedHumidityChartPageHeaderLabel = "DetailedHumidityChartPageHeaderLabel";
            public const string DetailedLeafWetnessChartPageHeaderLabel = "DetailedLeafWetnessChartPageHeaderLabel";
            public const string DetailedPressureChartPageHeaderLabel = "DetailedPressureChartPageHeaderLabel";
            public const string DetailedRainfallChartPageHeaderLabel = "DetailedRainfallChartPageHeaderLabel";
            public const string DetailedSoilMoistureChartPageHeaderLabel = "DetailedSoilMoistureChartPageHeaderLabel";
            public const string DetailedSoilTemperatureChartPageHeaderLabel = "DetailedSoilTemperatureChartPageHeaderLabel";
            public const string DetailedVapourPressureDeficitChartPageHeaderLabel = "DetailedVapourPressureDeficitChartPageHeaderLabel";
            public const string DetailedWaterBalanceChartPageHeaderLabel = "DetailedWaterBalanceChartPageHeaderLabel";
            public const string DetailedWindChartPageHeaderLabel = "DetailedWindChartPageHeaderLabel";
            /// <summary>
            /// Eight evapotranspiration keys: Etc and Eto each have Past24h, Next24h, DailyToday
            /// and DailyTomorrow forms.
            /// </summary>
            public const string EtcPast24hReadingLabel = "EtcPast24hReadingLabel";
            public const string EtcNext24hReadingLabel = "EtcNext24hReadingLabel";
            public const string EtoPast24hReadingLabel = "EtoPast24hReadingLabel";
            public const string EtoNext24hReadingLabel = "EtoNext24hReadingLabel";
            public const string DailyTomorrowEtcReadingLabel = "DailyTomorrowEtcReadingLabel";
            public const string DailyTomorrowEtoReadingLabel = "DailyTomorrowEtoReadingLabel";
            public const string DailyTodayEtcReadingLabel = "DailyTodayEtcReadingLabel";
            public const string DailyTodayEtoReadingLabel = "DailyTodayEtoReadingLabel";
            /// <summary>
            /// The GrowingConditions segment keys are Past7Days, Today, Tomorrow, Next7Days and
            /// Next180Days. The last is listed after the tiles configuration keys rather than with
            /// the others.
            /// </summary>
            public const string GrowingConditionsNext7DaysSegmentLabel = "GrowingConditionsNext7DaysSegmentLabel";
            public const string GrowingConditionsPast7DaysSegmentLabel = "GrowingConditionsPast7DaysSegmentLabel";
            public const string GrowingConditionsSelectLocationLabel = "GrowingConditionsSelectLocationLabel";
            public const string GrowingConditionsTilesConfigurationEvapotranspirationItemName = "GrowingConditionsTilesConfigurationEvapotranspirationItemName";
            public const string GrowingConditionsTilesConfigurationRainItemName = "GrowingConditionsTilesConfigurationRainItemName";
            public const string GrowingConditionsTilesConfigurationWindItemName = "GrowingConditionsTilesConfigurationWindItemName";
            public const string GrowingConditionsTilesConfigurationWindDirection = "GrowingConditionsTilesConfigurationWindDirection";
            public const string GrowingConditionsTodaySegmentLabel = "GrowingConditionsTodaySegmentLabel";
            public const string GrowingConditionsTomorrowSegmentLabel = "GrowingConditionsTomorrowSegmentLabel";
            public const string GrowingConditionsNext180DaysSegmentLabel = "GrowingConditionsNext180DaysSegmentLabel";
            public const string HourShortText = "HourShortText";
            /// <summary>
            /// USSegmentLabel and MetricSegmentLabel are listed apart, since each sits at its own
            /// alphabetical place.
            /// </summary>
            public const string USSegmentLabel = "USSegmentLabel";
            /// <summary>
            /// Four LastRetrievedDate…AgoFormat keys cover days, hours, minutes and weeks. The
            /// related TimelineDataLastRetrievedJustNow key is listed further down.
            /// </summary>
            public const string LastRetrievedDateDaysAgoFormat = "LastRetrievedDateDaysAgoFormat";
            public const string LastRetrievedDateHoursAgoFormat = "LastRetrievedDateHoursAgoFormat";
            public const string LastRetrievedDateMinutesAgoFormat = "LastRetrievedDateMinutesAgoFormat";
            public const string LastRetrievedDateWeeksAgoFormat = "LastRetrievedDateWeeksAgoFormat";
            public const string LeafWetnessMultiChartLegendLabelFormat = "LeafWetnessMultiChartLegendLabelFormat";
            public const string LeafWetnessReadingLabel = "LeafWetnessReadingLabel";
            public const string LeafWetnessWithDepthReadingLabel = "LeafWetnessWithDepthReadingLabel";
            public const string LocationHasNoUpdatePhenomenaStreamGroup = "LocationHasNoUpdatePhenomenaStreamGroup";
            public const string LocationSelectionFailed = "LocationSelectionFailed";
            /// <summary>
            /// Nine LocationSort keys: one plain key, then Highest, Lowest, AlphabeticalAsc and
            /// AlphabeticalDesc, each in a long form and a Short form.
            /// </summary>
            public const string LocationSort = "LocationSort";
            public const string LocationSortHighest = "LocationSortHighest";
            public const string LocationSortLowest = "LocationSortLowest";
            public const string LocationSortAlphabeticalAsc = "LocationSortAlphabeticalAsc";
            public const string LocationSortAlphabeticalDesc = "LocationSortAlphabeticalDesc";
            public const string LocationSortLowestShort = "LocationSortLowestShort";
            public const string LocationSortHighestShort = "LocationSortHighestShort";
            public const string LocationSortAlphabeticalAscShort = "LocationSortAlphabeticalAscShort";
            public const string LocationSortAlphabeticalDescShort = "LocationSortAlphabeticalDescShort";
            public const string MetricSegmentLabel = "MetricSegmentLabel";
            public const string Next24HoursLabel = "Next24HoursLabel";
            /// <summary>
            /// OfflineToastMessage and OnlineToastMessage are the only bare ToastMessage keys. The
            /// other toast keys, for the readings retrieval error, are listed further down.
            /// </summary>
            public const string OfflineToastMessage = "OfflineToastMessage";
            public const string OnlineToastMessage = "OnlineToastMessage";
            /// <summary>
            /// A Message and Title pair, following the same pairing used by the ErrorDialog keys
            /// below.
            /// </summary>
            public const string PhenomenaStreamGroupIdNotAvailableMessage = "PhenomenaStreamGroupIdNotAvailableMessage";
            public const string PhenomenaStreamGroupIdNotAvailableTitle = "PhenomenaStreamGroupIdNotAvailableTitle";
            /// <summary>
            /// Nine PhenomenaType…Short keys come first. The eleven long keys that follow add
            /// RainPast24H and RainDisplay, which have no Short partner.
            /// </summary>
            public const string PhenomenaTypeDeltaTShort = "PhenomenaTypeDeltaTShort";
            public const string PhenomenaTypeEtoShort = "PhenomenaTypeEtoShort";
            public const string PhenomenaTypeLeafWetnessShort = "PhenomenaTypeLeafWetnessShort";
            public const string PhenomenaTypeRainShort = "PhenomenaTypeRainShort";
            public const string PhenomenaTypeRelativeHumidityShort = "PhenomenaTypeRelativeHumidityShort";
            public const string PhenomenaTypeTemperatureShort = "PhenomenaTypeTemperatureShort";
            public const string PhenomenaTypeVapourPressureDeficitShort = "PhenomenaTypeVapourPressureDeficitShort";
            public const string PhenomenaTypeWindShort = "PhenomenaTypeWindShort";
            public const string PhenomenaTypeUnknownShort = "PhenomenaTypeUnknownShort";
            public const string PhenomenaTypeDeltaT = "PhenomenaTypeDeltaT";
            public const string PhenomenaTypeEto = "PhenomenaTypeEto";
            public const string PhenomenaTypeLeafWetness = "PhenomenaTypeLeafWetness";
            public const string PhenomenaTypeRain = "PhenomenaTypeRain";
            public const string PhenomenaTypeRainPast24H = "PhenomenaTypeRainPast24H";
            public const string PhenomenaTypeRainDisplay = "PhenomenaTypeRainDisplay";
            public const string PhenomenaTypeRelativeHumidity = "PhenomenaTypeRelativeHumidity";
            public const string PhenomenaTypeTemperature = "PhenomenaTypeTemperature";
            public const string PhenomenaTypeVapourPressureDeficit = "PhenomenaTypeVapourPressureDeficit";
            public const string PhenomenaTypeWind = "PhenomenaTypeWind";
            public const string PhenomenaTypeUnknown = "PhenomenaTypeUnknown";
            /// <summary>
            /// Most dialog keys come in ErrorDialogTitle and ErrorDialogMessage pairs under a
            /// shared prefix, as for PickExistingPhoto, RefreshGrowingConditions, RefreshLocations,
            /// RefreshWeatherForecast, RetrieveGrowingConditions, SitesRetrieval, SwitchSite and
            /// TakePhoto.
            /// </summary>
            public const string PickExistingPhotoErrorDialogMessage = "PickExistingPhotoErrorDialogMessage";
            public const string PickExistingPhotoErrorDialogTitle = "PickExistingPhotoErrorDialogTitle";
            /// <summary>
            /// The rain reading keys cover plain, Past24h, Next24h, DailyTomorrow and two-column
            /// grid forms. RainSinceDayStartReadingLabel sits with the water balance keys.
            /// </summary>
            public const string RainReadingLabel = "RainReadingLabel";
            public const string Past24hRainReadingLabel = "Past24hRainReadingLabel";
            public const string Next24hRainReadingLabel = "Next24hRainReadingLabel";
            public const string DailyTomorrowRainReadingLabel = "DailyTomorrowRainReadingLabel";
            public const string RainReadingTwoColumnsGridLabel = "RainReadingTwoColumnsGridLabel";
            public const string RefreshGrowingConditionsErrorDialogMessage = "RefreshGrowingConditionsErrorDialogMessage";
            public const string RefreshGrowingConditionsErrorDialogTitle = "RefreshGrowingConditionsErrorDialogTitle";
            public const string RefreshLocationsErrorDialogMessage = "RefreshLocationsErrorDialogMessage";
            public const string RefreshLocationsErrorDialogTitle = "RefreshLocationsErrorDialogTitle";
            public const string RefreshWeatherForecastErrorDialogMessage = "RefreshWeatherForecastErrorDialogMessage";
            public const string RefreshWeatherForecastErrorDialogTitle = "RefreshWeatherForecastErrorDialogTitle";
            public const string RelativeHumidityReadingLabel = "RelativeHumidityReadingLabel";
            public const string RetrieveGrowingConditionsErrorDialogMessage = "RetrieveGrowingConditionsErrorDialogMessage";
            public const string RetrieveGrowingConditionsErrorDialogTitle = "RetrieveGrowingConditionsErrorDialogTitle";
            public const string RuleDefinitionTitle = "RuleDefinitionTitle";
            public const string RuleNameAndTotalIdealSprayingTime = "RuleNameAndTotalIdealSprayingTime";
            /// <summary>
            /// ServerErrorDialogMessage has no matching Title key in this class.
            /// </summary>
            public const string ServerErrorDialogMessage = "ServerErrorDialogMessage";
            public const string SitesRetrievalErrorDialogMessage = "SitesRetrievalErrorDialogMessage";
            public const string SitesRetrievalErrorDialogTitle = "SitesRetrievalErrorDialogTitle";
            public const string SoilMoistureMultiChartLegendLabelFormat = "SoilMoistureMultiChartLegendLabelFormat";
            public const string SoilMoistureReadingLabel = "SoilMoistureReadingLabel";
            public const string SoilTempMultiChartLegendLabelFormat = "SoilTempMultiChartLegendLabelFormat";
            public const string SoilTempReadingLabel = "SoilTempReadingLabel";
            public const string StandardOperatingConditionsTitle = "StandardOperatingConditionsTitle";
            public const string StandardOperatingConditionsTotalLabel = "StandardOperatingConditionsTotalLabel";
            /// <summary>
            /// SwitchSite has two message keys, the plain one and an Api variant, but only one
            /// title key.
            /// </summary>
            public const string SwitchSiteApiErrorDialogMessage = "SwitchSiteApiErrorDialogMessage";
            public const string SwitchSiteErrorDialogMessage = "SwitchSiteErrorDialogMessage";
            public const string SwitchSiteErrorDialogTitle = "SwitchSiteErrorDialogTitle";
            public const string TakePhotoErrorDialogMessage = "TakePhotoErrorDialogMessage";
            public const string TakePhotoErrorDialogTitle = "TakePhotoErrorDialogTitle";
            public const string TemperatureReadingLabel = "TemperatureReadingLabel";
            /// <summary>
            /// The TwoColumnsGrid suffix appears on exactly two keys, this one and the rain key
            /// above.
            /// </summary>
            public const string TemperatureReadingTwoColumnsGridLabel = "TemperatureReadingTwoColumnsGridLabel";
            public const string TimelineDataLastRetrievedJustNow = "TimelineDataLastRetrievedJustNow";
            public const string Total = "Total";
            /// <summary>
            /// The water balance keys cover plain, Past24h, Next24h and DailyTomorrow forms; the
            /// plain one is listed a few entries later.
            /// </summary>
            public const string Past24hWaterBalanceReadingLabel = "Past24hWaterBalanceReadingLabel";
            public const string Next24hWaterBalanceReadingLabel = "Next24hWaterBalanceReadingLabel";
            public const string RainSinceDayStartReadingLabel = "RainSinceDayStartReadingLabel";
            public const string DailyTomorrowWaterBalanceReadingLabel = "DailyTomorrowWaterBalanceReadingLabel";
            public const string DeltaTReadingLabel = "DeltaTReadingLabel";
            public const string VapourPressureDeficitReadingLabel = "VapourPressureDeficitReadingLabel";
            public const string WaterBalanceReadingLabel = "WaterBalanceReadingLabel";
            /// <summary>
            /// Fourteen WeatherForecast keys: nine weekday, Today and Tomorrow labels, and five
            /// error or support keys.
            /// </summary>
            public const string WeatherForecastAPIError = "WeatherForecastAPIError";
            public const string WeatherForecastContactSupportForAssistance = "WeatherForecastContactSupportForAssistance";
            public const string WeatherForecastDaysOut = "WeatherForecastDaysOut";
            /// <summary>
            /// Unlike the chart day keys, these add Today and Tomorrow to the seven weekdays, nine
            /// keys in all.
            /// </summary>
            public const string WeatherForecastLabelFriday = "WeatherForecastLabelFriday";
            public const string WeatherForecastLabelMonday = "WeatherForecastLabelMonday";
            public const string WeatherForecastLabelSaturday = "WeatherForecastLabelSaturday";
            public const string WeatherForecastLabelSunday = "WeatherForecastLabelSunday";
            public const string WeatherForecastLabelThursday = "WeatherForecastLabelThursday";
            public const string WeatherForecastLabelToday = "WeatherForecastLabelToday";
            public const string WeatherForecastLabelTomorrow = "WeatherForecastLabelTomorrow";
            public const string WeatherForecastLabelTuesday = "WeatherForecastLabelTuesday";
            public const string WeatherForecastLabelWednesday = "WeatherForecastLabelWednesday";
            public const string WeatherForecastLoadDataErrorTitle = "WeatherForecastLoadDataErrorTitle";
            public const string WeatherForecastLocationNotSetErrorTitle = "WeatherForecastLocationNotSetErrorTitle";
            public const string WeatherForecastNoInternetError = "WeatherForecastNoInternetError";
            public const string WindReadingLabel = "WindReadingLabel";
            /// <summary>
            /// A message key and a button text key for the same toast, sharing one long prefix.
            /// </summary>
            public const string LatestPhenomenaStreamReadingsRetrievalErrorToastMessage = "LatestPhenomenaStreamReadingsRetrievalErrorToastMessage";
            public const string LatestPhenomenaStreamReadingsRetrievalErrorToastRefreshButtonText = "LatestPhenomenaStreamReadingsRetrievalErrorToastRefreshButtonText";
            /// <summary>
            /// Loose view-label keys with no shared prefix.
            /// </summary>
            public const string Next28DaysLabel = "Next28DaysLabel";
            public const string RainOnlyLabel = "RainOnlyLabel";
            public const string TempsAndRainLabel = "TempsAndRainLabel";
            public const string ShowLessDataLabel = "ShowLessDataLabel";
            public const string ShowMoreDataLabel = "ShowMoreDataLabel";
            /// <summary>
            /// Key and value both use the spelling Internert, so any lookup has to match it
            /// exactly.
            /// </summary>
            public const string RecommendationInternertErrorLabel = "RecommendationInternertErrorLabel";
            public const string RecommendationSetupErrorLabel = "RecommendationSetupErrorLabel";
            /// <summary>
            /// Single-word keys; here too the value is the same word as the identifier.
            /// </summary>
            public const string Days = "Days";
            public const string Min = "Min";
            public const string Max = "Max";
            /// <summary>
            /// Three keys for an update prompt: title, message and button text.
            /// </summary>
            public const string NewUpdateTitle = "NewUpdateTitle";
            public const string NewUpdateMsg = "NewUpdateMsg";
            public const string BtnUpdateNow = "BtnUpdateNow";
            public const string LatestObservationLabel = "LatestObservationLabel";
            public const string SPFDataNotFoundMessage = "SPFDataNotFoundMessage";
            public const string CurrentlyNotAvailableLabel = "CurrentlyNotAvailableLabel";
            /// <summary>
            /// The Avg reading labels cover temperature, DeltaT, humidity, VPD and leaf wetness,
            /// while the soil keys take a Depth form and wind has speed and direction keys.
            /// </summary>
            public const string TemperatureAvgReadingLabel = "TemperatureAvgReadingLabel";
            public const string DeltaTAvgReadingLabel = "DeltaTAvgReadingLabel";
            public const string HumidityAvgReadingLabel = "HumidityAvgReadingLabel";
            public const string VPDAvgReadingLabel = "VPDAvgReadingLabel";
            public const string SoilMoistureDepthReadingLabel = "SoilMoistureDepthReadingLabel";
            public const string SoilTemperatureDepthReadingLabel = "SoilTemperatureDepthReadingLabel";
            public const string LeafWetnessAvgReadingLabel = "LeafWetnessAvgReadingLabel";
            public const string AvgWindSpeedReadingLabel = "AvgWindSpeedReadingLabel";
            public const string WindDirectionReadingLabel = "WindDirectionReadingLabel";
            /// <summary>
            /// A message key with no matching title key in this class.
            /// </summary>
            public const string SopConfigUpdateErrorDialogMessage = "SopConfigUpdateErrorDialogMessage";
        }
    }
}
