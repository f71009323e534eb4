/*
 * Exposes the app's XAML resource dictionaries and selected entries from them to C# code as typed
 * static properties. The outer class finds the first StylesResources merged into
 * Application.Current.Resources, then the dictionaries merged inside it, each chosen by its .NET
 * type rather than by a key. The nested Colors and Icons classes look up single entries in those
 * dictionaries using the string keys in ResourceNames and cast them to their expected types. Every
 * value is read once, when its static class is first initialized, so nothing here may be touched
 * before the application object exists and its resources have been loaded.
 */
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace CybeTra.Resources
{
    // Define a class for resource dictionaries that extracts defined resources.
    public class ResourceDictionaries
	{
        /// <summary>
        /// Runs once, during type initialization, so Application.Current must already be set or the
        /// chain fails at its first step. OfType matches by runtime type, subclasses included, and
        /// only the first match at each level is used. The ?. makes the result null when no
        /// StylesResources is merged, and FirstOrDefault makes it null when that dictionary holds
        /// no ColorsResources; in either case this property is null rather than throwing.
        /// </summary>
        public static Microsoft.Maui.Controls.ResourceDictionary ColorResourcesDictionary { get; } = Application.Current.Resources.MergedDictionaries.OfType<StylesResources>().FirstOrDefault()?.MergedDictionaries.OfType<ColorsResources>().FirstOrDefault();

        /// <summary>
        /// Same two-level lookup for DimensionsResources; the search goes exactly one level below
        /// StylesResources, so a DimensionsResources merged anywhere else is not found and this
        /// stays null.
        /// </summary>
        public static Microsoft.Maui.Controls.ResourceDictionary DimensionsResourcesDictionary { get; } = Application.Current.Resources.MergedDictionaries.OfType<StylesResources>().FirstOrDefault()?.MergedDictionaries.OfType<DimensionsResources>().FirstOrDefault();

        /// <summary>
        /// No typed accessor in this class reads from this dictionary; callers index it themselves
        /// with keys from ResourceNames.
        /// </summary>
        public static Microsoft.Maui.Controls.ResourceDictionary ConvertersResourcesDictionary { get; } = Application.Current.Resources.MergedDictionaries.OfType<StylesResources>().FirstOrDefault()?.MergedDictionaries.OfType<Converters>().FirstOrDefault();

        /// <summary>
        /// Same lookup for PhenomenaStreamReadingsResources; null under the same conditions as the
        /// colour dictionary.
        /// </summary>
        public static Microsoft.Maui.Controls.ResourceDictionary PhenomenaStreamReadingsResourcedDictionary { get; } = Application.Current.Resources.MergedDictionaries.OfType<StylesResources>().FirstOrDefault()?.MergedDictionaries.OfType<PhenomenaStreamReadingsResources>().FirstOrDefault();

        /// <summary>
        /// The StylesResources dictionary itself, the parent that all the other dictionary
        /// properties search; if it is absent, every other dictionary property is null too.
        /// </summary>
        public static Microsoft.Maui.Controls.ResourceDictionary StyleResourcesDictionary { get; } = Application.Current.Resources.MergedDictionaries.OfType<StylesResources>().FirstOrDefault();

        /// <summary>
        /// Source for the Icons class below; it must be non-null before any Icons member is first
        /// read.
        /// </summary>
        public static Microsoft.Maui.Controls.ResourceDictionary IconResourcesDictionary { get; } = Application.Current.Resources.MergedDictionaries.OfType<StylesResources>().FirstOrDefault()?.MergedDictionaries.OfType<IconsResources>().FirstOrDefault();

		/// <summary>
		/// A nested static class has its own type initializer, so these casts run on first access
		/// to a Colors member, after the outer dictionaries are already resolved. A null
		/// ColorResourcesDictionary or an entry that is not a Color makes the initializer throw,
		/// and every member of Colors then stays unusable for the rest of the process.
		/// </summary>
		public static class Colors
		{
			public static Microsoft.Maui.Graphics.Color BottomTabsItemColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.BottomTabsItemColor];

			public static Microsoft.Maui.Graphics.Color DarkBlueColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.DarkBlueColor];

			public static Microsoft.Maui.Graphics.Color LightBlueColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.LightBlueColor];

			public static Microsoft.Maui.Graphics.Color PumpkinOrange { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.PumpkinOrange];

			public static Microsoft.Maui.Graphics.Color White { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.White];

			/// <summary>
			/// Reads the BrandBlueColor key, whose text is "BrandBlue", so the navigation bar
			/// shares the brand colour entry instead of having its own key.
			/// </summary>
			public static Microsoft.Maui.Graphics.Color NavigationBarBackgroundColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.BrandBlueColor];

            public static Microsoft.Maui.Graphics.Color PhenomenaStreamDividerEndGradientColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.PhenomenaStreamDividerEndGradientColor];

            public static Microsoft.Maui.Graphics.Color PhenomenaStreamDividerStartGradientColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.PhenomenaStreamDividerStartGradientColor];

            public static Microsoft.Maui.Graphics.Color PhenomenaStreamTimelineScrollEndShadowColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.PhenomenaStreamTimelineScrollEndShadowColor];

			/// <summary>
			/// Uses the DarkBlueColor key, so this value is the same colour as DarkBlueColor above.
			/// ResourceNames has an end key for this shadow but no start key.
			/// </summary>
			public static Microsoft.Maui.Graphics.Color PhenomenaStreamTimelineScrollStartShadowColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.DarkBlueColor];

            /// <summary>
            /// Start and end of one drop-shadow pair, read from two separate keys so each end can
            /// be changed on its own.
            /// </summary>
            public static Microsoft.Maui.Graphics.Color DarkBlueColorDropShadowStartColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.DarkBlueColorDropShadowStartColor];

            public static Microsoft.Maui.Graphics.Color DarkBlueColorDropShadowEndColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.DarkBlueColorDropShadowEndColor];

            /// <summary>
            /// In series order: index 0 holds the first series colour and index 7 the eighth. All
            /// callers share this one array instance.
            /// </summary>
            public static Microsoft.Maui.Graphics.Color[] DefaultMultipleSeriesChartColors { get; } = { (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartFirstSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartSecondSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartThirdSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartFourthSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartFifthSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartSixthSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartSeventhSeriesColor], (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.MultipleSeriesChartEighthSeriesColor] };

            /// <summary>
            /// The three single-series colours below come from their own keys, independent of the
            /// eight multiple-series colours above.
            /// </summary>
            public static Microsoft.Maui.Graphics.Color TemperatureSeriesColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.TemperatureSeriesColor];

            /// <summary>
            /// Backed by the AnakiwaColor key, so this follows whatever colour that entry defines
            /// rather than a key named for water balance.
            /// </summary>
            public static Microsoft.Maui.Graphics.Color WaterBalanceSeriesColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.AnakiwaColor];

            public static Microsoft.Maui.Graphics.Color RainSeriesColor { get; } = (Microsoft.Maui.Graphics.Color)ColorResourcesDictionary[ResourceNames.RainSeriesColor];
		}

        /// <summary>
        /// Initialized separately from Colors, on first access to an Icons member, and depends only
        /// on IconResourcesDictionary being non-null.
        /// </summary>
        public static class Icons
        {
            /// <summary>
            /// The entry must be stored as an OnPlatform&lt;FileImageSource&gt;, not as a plain
            /// image source, or this cast throws during initialization. Callers receive the
            /// OnPlatform wrapper itself.
            /// </summary>
            public static Microsoft.Maui.Controls.OnPlatform<Microsoft.Maui.Controls.FileImageSource> ShowLessArrowIcon { get; } = (Microsoft.Maui.Controls.OnPlatform<Microsoft.Maui.Controls.FileImageSource>)IconResourcesDictionary[ResourceNames.ShowLessArrowIcon];

            /// <summary>
            /// Same rule as ShowLessArrowIcon: the key must name an
            /// OnPlatform&lt;FileImageSource&gt; entry in the icons dictionary.
            /// </summary>
            public static Microsoft.Maui.Controls.OnPlatform<Microsoft.Maui.Controls.FileImageSource> ShowMoreArrowIcon { get; } = (Microsoft.Maui.Controls.OnPlatform<Microsoft.Maui.Controls.FileImageSource>)IconResourcesDictionary[ResourceNames.ShowMoreArrowIcon];
        }

        /// <summary>
        /// Key strings shared by the typed lookups above and by code that indexes the dictionaries
        /// directly. Most constants use nameof, so the key text equals the constant's own name:
        /// renaming one of these constants changes its key, and the matching x:Key in the resource
        /// dictionary must change with it.
        /// </summary>
        public static class ResourceNames
        {
            public const string BaseContentPageStyle = nameof(BaseContentPageStyle);
            public const string BaseDetailedChartStyle = nameof(BaseDetailedChartStyle);
            public const string BasePopupPageStyle = nameof(BasePopupPageStyle);
            public const string BottomTabsItemColor = nameof(BottomTabsItemColor);
            public const string BaseSingleConditionChartStyle = nameof(BaseSingleConditionChartStyle);
            public const string DaySummaryWindDirectionMarkerTemplate = nameof(DaySummaryWindDirectionMarkerTemplate);
            public const string SingleConditionWindDirectionMarkerTemplate = nameof(SingleConditionWindDirectionMarkerTemplate);
            public const string SingleConditionWindDirectionDataLabelTemplate = nameof(SingleConditionWindDirectionDataLabelTemplate);
            /// <summary>
            /// These three colour keys are literal strings that drop the Color suffix; for example,
            /// BrandBlueColor yields "BrandBlue". Renaming the constants does not change their key
            /// text.
            /// </summary>
            public const string BrandBlueColor = "BrandBlue";
            public const string DarkBlueColor = "DarkBlue";
            public const string LightBlueColor = "LightBlue";
            public const string DarkBlueColorDropShadowEndColor = nameof(DarkBlueColorDropShadowEndColor);
            public const string DarkBlueColorDropShadowStartColor = nameof(DarkBlueColorDropShadowStartColor);
            public const string PumpkinOrange = nameof(PumpkinOrange);
            public const string White60PercentOpacity = nameof(White60PercentOpacity); 
            public const string White5PercentOpacity = nameof(White5PercentOpacity);
            /// <summary>
            /// Dash keys come in spacing/width pairs, with separate pairs for the 180-day chart and
            /// for the time indicator.
            /// </summary>
            public const string ChartDashStrokeSpacing = nameof(ChartDashStrokeSpacing);
            public const string ChartDashStrokeWidth = nameof(ChartDashStrokeWidth);
            public const string OneEightyDayChartDashStrokeWidth = nameof(OneEightyDayChartDashStrokeWidth);
            public const string OneEightyDayChartDashStrokeSpacing = nameof(OneEightyDayChartDashStrokeSpacing);
            public const string ChartTimeIndicatorDashStrokeSpacing = nameof(ChartTimeIndicatorDashStrokeSpacing);
            public const string ChartTimeIndicatorDashStrokeWidth = nameof(ChartTimeIndicatorDashStrokeWidth);
            public const string CustomDatePickerDayColumnHeader = nameof(CustomDatePickerDayColumnHeader);
            public const string ChartDataMarkerWidthAndHeight = nameof(ChartDataMarkerWidthAndHeight);
            public const string MinTempThresholdBackground = nameof(MinTempThresholdBackground);
            public const string MaxTempThresholdBackground = nameof(MaxTempThresholdBackground);
            public const string MaxRainThresholdBackground = nameof(MaxRainThresholdBackground);
            public const string TemperatureSeriesColor = nameof(TemperatureSeriesColor);
            public const string AnakiwaColor = nameof(AnakiwaColor);
            public const string RainSeriesColor = nameof(RainSeriesColor);
            public const string CustomDatePickerHeaderText = nameof(CustomDatePickerHeaderText);
            public const string CustomDatePickerMonthColumnHeader = nameof(CustomDatePickerMonthColumnHeader);
            public const string CustomDatePickerYearColumnHeader = nameof(CustomDatePickerYearColumnHeader);
            /// <summary>
            /// These constants are not declared in series order. The order that counts is the one
            /// in DefaultMultipleSeriesChartColors, which reads first through eighth.
            /// </summary>
            public const string MultipleSeriesChartFirstSeriesColor = nameof(MultipleSeriesChartFirstSeriesColor);
            public const string MultipleSeriesChartFourthSeriesColor = nameof(MultipleSeriesChartFourthSeriesColor);
            public const string MultipleSeriesChartFifthSeriesColor = nameof(MultipleSeriesChartFifthSeriesColor);
            public const string MultipleSeriesChartSixthSeriesColor = nameof(MultipleSeriesChartSixthSeriesColor);
            public const string MultipleSeriesChartSeventhSeriesColor = nameof(MultipleSeriesChartSeventhSeriesColor);
            public const string MultipleSeriesChartEighthSeriesColor = nameof(MultipleSeriesChartEighthSeriesColor);
            public const string MultipleSeriesChartSecondSeriesColor = nameof(MultipleSeriesChartSecondSeriesColor);
            public const string MultipleSeriesChartThirdSeriesColor = nameof(MultipleSeriesChartThirdSeriesColor);
            /// <summary>
            /// Hex-suffixed keys such as this one, PumpkinOrangeHex and WhiteHex are separate
            /// entries from their Color counterparts; no accessor in this class reads them.
            /// </summary>
            public const string MultipleSeriesChartThirdSeriesColorHex = nameof(MultipleSeriesChartThirdSeriesColorHex);
            public const string PhenomenaStreamDividerEndGradientColor = nameof(PhenomenaStreamDividerEndGradientColor);
            public const string PhenomenaStreamDividerStartGradientColor = nameof(PhenomenaStreamDividerStartGradientColor);
            public const string PhenomenaStreamTimelineScrollEndShadowColor = nameof(PhenomenaStreamTimelineScrollEndShadowColor);
            public const string PickerArrowIconHeight = nameof(PickerArrowIconHeight);
            public const string PickerArrowIconWidth = nameof(PickerArrowIconWidth);
            public const string PumpkinOrangeHex = nameof(PumpkinOrangeHex);
            public const string WhiteHex = nameof(WhiteHex);
            public const string TimelineFullHourItemSpacingMargin = nameof(TimelineFullHourItemSpacingMargin);
            public const string DefaultFeedbackIconSize = nameof(DefaultFeedbackIconSize);
            public const string HalfDefaultSpacing = nameof(HalfDefaultSpacing);
            public const string QuarterDefaultSpacing = nameof(QuarterDefaultSpacing);
            public const string ExtraSmallFontSize = nameof(ExtraSmallFontSize);
            public const string ExtraLargeFontSize = nameof(ExtraLargeFontSize);
            public const string LargeFontSize = nameof(LargeFontSize);
            public const string PhenomenaStreamTwoColumnsValueFontSize = nameof(PhenomenaStreamTwoColumnsValueFontSize);
            public const string SmallFontSize = nameof(SmallFontSize);
            public const string TimelineWeatherIconHeight = nameof(TimelineWeatherIconHeight);
            public const string White = nameof(White);
            /// <summary>
            /// Converter keys; these are meant for ConvertersResourcesDictionary, which callers
            /// index directly.
            /// </summary>
            public const string AvailablePhenomenaStreamsConverter = nameof(AvailablePhenomenaStreamsConverter);
            public const string ChartSelectionEventArgsConverter = nameof(ChartSelectionEventArgsConverter);
            public const string TooltipDuration = nameof(TooltipDuration);
            /// <summary>
            /// Used by the Icons accessors; the text must match the icon entry's key exactly.
            /// </summary>
            public const string ShowLessArrowIcon = nameof(ShowLessArrowIcon);
            public const string ShowMoreArrowIcon = nameof(ShowMoreArrowIcon);
        }
    }
}
