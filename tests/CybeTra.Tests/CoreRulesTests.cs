/*
 * Unit tests for the core library's pure rules, run without the app: day and month boundaries and
 * day ranges in the site's offset, threshold conversion between unit systems through a preferences
 * store, culture-independent decimal caching, tile ordering, phenomenon id normalisation and soil
 * stream mapping, tab event removal, daylight-saving hour windows, chart axis rounding and
 * intervals, and versioned cache keys. Each test builds its own inputs. The private classes at the
 * end implement IVersionService and IPreferenceService in memory so CacheService and
 * ThresholdDeterminer run on local state.
 */
using System.Globalization;
using System.Reactive.Linq;
using Akavache;
using Newtonsoft.Json;
using CybeTra.Core.Common;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers;
using CybeTra.Core.Models;
using CybeTra.Core.Models.Charts;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.Charts.Interfaces;
using CybeTra.Core.Models.EventArgs;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.WeatherForecast;
using CybeTra.Core.Services;
using CybeTra.Core.Services.Interfaces;
using Xunit;
using Phenomena = Common.Phenomena.Models.Phenomena;

namespace CybeTra.Tests;

// 003's own rules: site-time day/month boundaries, thresholds, phenomena ids of a reading,
// chart axes and cache keys.
public class CoreRulesTests
{
    /// <summary>
    /// Formats with the offset (zzz) so each assertion checks both the wall-clock time and the
    /// offset; comparing DateTimeOffset values directly would accept the same instant at a
    /// different offset.
    /// </summary>
    private static string Exact(DateTimeOffset value) => value.ToString("yyyy-MM-ddTHH:mm:sszzz");

    /// <summary>
    /// In the first row, 23:30Z plus 10 hours is 09:30 on 11 March, so the day runs 11 to 12 March
    /// and the month 1 March to 1 April; in the second, 03:30Z minus 5 hours is 22:30 on 31
    /// December 2023.
    /// </summary>
    [Theory]
    // 23:30 UTC is already the next day at +10:00, and 03:30 UTC is still the previous day at -05:00.
    [InlineData("2024-03-10T23:30:00Z", 10, "2024-03-11T00:00:00+10:00", "2024-03-12T00:00:00+10:00", "2024-03-01T00:00:00+10:00", "2024-04-01T00:00:00+10:00")]
    [InlineData("2024-01-01T03:30:00Z", -5, "2023-12-31T00:00:00-05:00", "2024-01-01T00:00:00-05:00", "2023-12-01T00:00:00-05:00", "2024-01-01T00:00:00-05:00")]
    public void Day_and_month_boundaries_are_those_of_the_site_offset(string utcNow, int offsetHours,
        string dayStart, string dayEnd, string monthStart, string monthEnd)
    {
        // Parsing a "Z" string gives offset zero; ToOffset keeps the instant but moves the wall
        // clock, which is what the boundary methods read.
        var siteNow = DateTimeOffset.Parse(utcNow).ToOffset(TimeSpan.FromHours(offsetHours));

        Assert.Equal(dayStart, Exact(siteNow.BeginningOfDay()));
        // EndOfDay is asserted equal to BeginningOfDayAfter, so the end of a day is the next
        // midnight (an exclusive end), not the last second of the day; EndOfMonth likewise is the
        // first of the next month.
        Assert.Equal(dayEnd, Exact(siteNow.EndOfDay()));
        Assert.Equal(dayEnd, Exact(siteNow.BeginningOfDayAfter()));
        Assert.Equal(monthStart, Exact(siteNow.BeginningOfMonth()));
        Assert.Equal(monthEnd, Exact(siteNow.EndOfMonth()));
        // Tomorrow's range starts where today's ends (the 180-days tiles chain EndOfDay twice).
        Assert.Equal(TimeSpan.FromDays(1), siteNow.EndOfDay().EndOfDay() - siteNow.EndOfDay());
    }

    [Fact]
    public void Site_days_are_counted_in_site_time_and_split_into_day_ranges()
    {
        var offset = TimeSpan.FromHours(10);
        // 05:00Z at +10:00 is 15:00 on 11 March in site time.
        var siteNow = DateTimeOffset.Parse("2024-03-11T05:00:00Z").ToOffset(offset);
        // 15:00 UTC on the same UTC date is 01:00 tomorrow at the site: day 1.
        var prediction = DateTimeOffset.Parse("2024-03-11T15:00:00Z").ToOffset(offset);
        // The prediction is 01:00 on 12 March in site time, one day after the site date 11 March;
        // comparing UTC dates, both 11 March, would give 0.
        Assert.Equal(1, prediction.GetDifferenceBetweenDatesInDays(siteNow.BeginningOfDay().Date));

        // Months chain without gaps.
        var month = siteNow.BeginningOfMonth();
        // The lambda reassigns month on each step, so each EndOfMonth starts from the previous
        // result: 1 March gives 1 April, then 1 May, then 1 June.
        var starts = Enumerable.Range(0, 3).Select(_ => Exact(month = month.EndOfMonth())).ToList();
        Assert.Equal(new[] { "2024-04-01T00:00:00+10:00", "2024-05-01T00:00:00+10:00", "2024-06-01T00:00:00+10:00" }, starts);

        var start = siteNow.BeginningOfDay().DateTime;
        // Fourteen ranges for a fourteen-day span means one range per day, with the end date
        // itself left out.
        var ranges = DateTimeExtensions.GenerateDateRanges(start, start.AddDays(14));
        Assert.Equal(14, ranges.Count);
        // 23:00 on the second day falls in range 1; the span's end instant lies in no range and
        // yields -1.
        Assert.Equal(1, start.AddDays(1).AddHours(23).FindDateRangeIndex(ranges));
        Assert.Equal(-1, start.AddDays(14).FindDateRangeIndex(ranges));
        // A span of 13 days from the start still includes day 13 but not day 14.
        Assert.True(start.AddDays(13).IsWithinRange(start, 13));
        Assert.False(start.AddDays(14).IsWithinRange(start, 13));

        // The expiry is midnight seven site days ahead: it carries the site offset, has zero time
        // of day, and its date is today's site date plus seven.
        var expiry = 7.ToCacheExpirationDateInDays(offset);
        Assert.Equal(offset, expiry.Offset);
        Assert.Equal(TimeSpan.Zero, expiry.TimeOfDay);
        Assert.Equal(DateTimeOffset.UtcNow.ToOffset(offset).Date.AddDays(7), expiry.Date);
    }

    [Fact]
    public async Task Thresholds_start_metric_and_convert_once_per_unit_system_change()
    {
        // With nothing stored under "UnitSystem", the first read reports the metric thresholds 3,
        // 32 and 10.
        var preferences = new InMemoryPreferenceService();
        var determiner = new ThresholdDeterminer(preferences);

        var metric = await determiner.GetThresholds();
        Assert.Equal((3d, 32d, 10d, UnitSystem.Metric), (metric.MinTemp, metric.MaxTemp, metric.Precipitation, metric.CurrentUnit));

        await preferences.Set("UnitSystem", UnitSystem.US);
        var us = await determiner.GetThresholds();
        // 37.4 degF rounds down, 89.6 degF up; 10 mm is 0.4 in.
        Assert.Equal((37d, 90d, 0.4, UnitSystem.US), (us.MinTemp, us.MaxTemp, us.Precipitation, us.CurrentUnit));
        // A second read with the unit unchanged returns the same values, so the conversion is not
        // applied again on each call.
        var again = await determiner.GetThresholds();
        Assert.Equal((37d, 90d, 0.4), (again.MinTemp, again.MaxTemp, again.Precipitation));

        await preferences.Set("UnitSystem", UnitSystem.Metric);
        var back = await determiner.GetThresholds();
        // Converting back gives 10.2 rather than 10: 0.4 in is 10.16 mm, so the metric value comes
        // from the rounded US threshold; 37 degF and 90 degF round back to 3 and 32 degC.
        Assert.Equal((3d, 32d, 10.2, UnitSystem.Metric), (back.MinTemp, back.MaxTemp, back.Precipitation, back.CurrentUnit));

        // A first use with US units selected already gets the US thresholds.
        var usPreferences = new InMemoryPreferenceService();
        // US is stored before any thresholds exist, covering the path where the first computation
        // already has to convert.
        await usPreferences.Set("UnitSystem", UnitSystem.US);
        var first = await new ThresholdDeterminer(usPreferences).GetThresholds();
        Assert.Equal((37d, 90d, 0.4, UnitSystem.US), (first.MinTemp, first.MaxTemp, first.Precipitation, first.CurrentUnit));
    }

    [Fact]
    public void Cached_decimals_read_back_the_same_after_a_change_of_language()
    {
        // The cache's serializer settings, as App.OnStart makes them.
        var settings = new JsonSerializerSettings { Converters = new List<JsonConverter> { new DecimalConverter() } };
        // CurrentCulture is per-thread state, so the original is kept and restored in finally for
        // the tests that run after this one.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("en-AU");
            // Written under en-AU, where the decimal separator is a point, and read under de-DE,
            // where it is a comma; the value must still read back as 12.5 and the null nullable
            // decimal as null.
            var cached = JsonConvert.SerializeObject(new CachedValue { Value = 12.5m, Optional = null }, settings);
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            var read = JsonConvert.DeserializeObject<CachedValue>(cached, settings)!;

            Assert.Equal(12.5m, read.Value);
            Assert.Null(read.Optional);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Tiles_compare_the_same_whichever_way_round_and_keep_one_order()
    {
        // The default tile layout: air temperature at 0, wind at 2; "rain since day start" has no default position.
        var comparer = new PhenomenaStreamsListingComparer(new UserDataManager(null, null, null, null, null, null, null, null, null));
        var tiles = new[]
        {
            new TileModel { PhenomenaId = "Temperature", TileType = TileType.AirTemperature },
            new TileModel { PhenomenaId = "Rain", TileType = TileType.RainSinceDayStart },
            new TileModel { PhenomenaId = "Wind Speed", TileType = TileType.Wind },
            new TileModel { TileType = TileType.Unknown },
            new TileModel { TileType = TileType.Unknown },
        };

        // Every pair is compared both ways, each tile with itself included, so Compare must return
        // opposite signs for swapped arguments, 0 for a tile with itself, and 0 for the two
        // Unknown tiles; sorting relies on this consistency.
        foreach (var x in tiles)
        {
            foreach (var y in tiles)
            {
                Assert.Equal(Math.Sign(comparer.Compare(x, y)), -Math.Sign(comparer.Compare(y, x)));
            }
        }

        // The input is reversed before sorting, showing that the resulting order does not depend
        // on the input order.
        Assert.Equal(new[] { TileType.AirTemperature, TileType.RainSinceDayStart, TileType.Wind, TileType.Unknown, TileType.Unknown },
            tiles.Reverse().OrderBy(t => t, comparer).Select(t => t.TileType));
    }

    /// <summary>
    /// The second and third rows share the display id "Rain" but expect different tiles, so the
    /// tile follows the raw id; the last row shows an unknown id kept as it is, with NotSpecified
    /// and Unknown.
    /// </summary>
    [Theory]
    [InlineData("ecaebe94-8ad8-321b-ac35-becc9c6961d3", "Temperature", PhenomenaType.Temperature, TileType.AirTemperature)]
    [InlineData("05c9d0fd-e669-38cb-9e01-ca2bc9c0dcda", "Rain", PhenomenaType.Rain, TileType.Unknown)]
    [InlineData("abf4dc15-6a36-3414-9d92-935c545c9dae", "Rain", PhenomenaType.Rain, TileType.RainPast24H)]
    [InlineData("8e403445-68ff-3148-b222-ea09ae42ade4", "Wind Speed", PhenomenaType.Wind, TileType.Wind)]
    [InlineData("a2616eb6-fedf-348f-beeb-329db55fb848", "a2616eb6-fedf-348f-beeb-329db55fb848", PhenomenaType.DeltaT, TileType.DeltaT)]
    [InlineData("no-such-id", "no-such-id", PhenomenaType.NotSpecified, TileType.Unknown)]
    public void A_readings_phenomenon_is_normalised_to_its_display_id_and_tile(string id, string normalisedId, PhenomenaType type, TileType tileType)
    {
        var phenomena = new Phenomena { Id = id, Name = "air_temperature" };

        var normalised = new PhenomenaTransformationService().NormalisePhenomenaId(phenomena);

        Assert.Equal(normalisedId, normalised.Id);
        // The input's Id stays the raw id, so NormalisePhenomenaId returns a separate object
        // instead of editing its argument.
        Assert.Equal(id, phenomena.Id);
        Assert.Equal(type, normalised.Id.ToPhenomenaType());
        Assert.Equal(tileType, phenomena.ToTileType());
        // The friendly name is the same in every row, so it comes from Name ("air_temperature")
        // and not from the id.
        Assert.Equal("Air Temperature", phenomena.ToHumanFriendlyName());
    }

    [Fact]
    public void Soil_streams_map_to_their_own_id_and_depth_and_leave_the_shared_mappings_as_they_were()
    {
        // Builds a reading with only the normalised phenomenon and the sensor depth set, which is
        // all ToPhenomenaMapping is given here.
        PhenomenaStreamReadings Soil(string id, double depth) => new()
        {
            NormalisedPhenomena = new Phenomena { Id = id },
            Metadata = new Metadata { Depth = new SensorDepth { Value = depth } },
        };

        var shallow = Soil("Soil Moisture 10cm", 10).ToPhenomenaMapping();
        var deep = Soil("Soil Moisture 30cm", 30).ToPhenomenaMapping();
        var temperature = Soil("Temperature", 20).ToPhenomenaMapping();

        // Each soil moisture stream keeps its own depth-specific id and takes its sensor depth as
        // Height.
        Assert.Equal(("Soil Moisture 10cm", 10d), (shallow.PhenomenaId, shallow.Height));
        Assert.Equal(("Soil Moisture 30cm", 30d), (deep.PhenomenaId, deep.Height));
        // A non-soil reading also gets its depth as Height, yet the shared PhenomenaMappings
        // entries afterwards still hold the generic soil moisture id and a null temperature
        // Height, so mapping does not write into the shared dictionary.
        Assert.Equal(20d, temperature.Height);
        Assert.Equal("Soil Moisture", PhenomenaMappings.Mappings["Soil Moisture"].PhenomenaId);
        Assert.Null(PhenomenaMappings.Mappings["Temperature"].Height);
    }

    [Fact]
    public void A_tab_selection_handler_that_was_removed_is_no_longer_called()
    {
        var tabs = new BottomTabsService();
        var seen = new List<string>();
        // Two handlers let the test show that removing one leaves the other subscribed.
        EventHandler<TabSelectionChangedEventArgs> first = (_, _) => seen.Add("first"), second = (_, _) => seen.Add("second");
        tabs.TabSelectionChanged += first;
        tabs.TabSelectionChanged += second;

        tabs.TabSelectionChanged -= first;
        // Setting the selected tab type raises TabSelectionChanged; only the handler still
        // attached records anything.
        tabs.CurrentlySelectedTabType = typeof(string);

        Assert.Equal(new[] { "second" }, seen);
    }

    [Fact]
    public void Daylight_saving_starts_on_the_start_date_and_shifts_that_days_hour_window()
    {
        const string sydney = "Australia/Sydney";
        var timeZones = new TimeZoneService(null!);
        // Clocks go forward at 2am on 4 Oct 2026, so that day's 6-9am ends at 20:00-22:00 UTC on 3 Oct.
        var day = new DateTime(2026, 10, 4);
        var transitions = timeZones.RetrieveTimeZoneTransitionDates(day, sydney);
        // Twenty-four hourly forecasts whose end times run from 14:00 UTC on 3 October, which is
        // midnight on 4 October in Sydney at +10:00, to 13:00 UTC on 4 October.
        var hours = Enumerable.Range(0, 24).Select(h => new WeatherForecastModel { EndTimeInSeconds = new DateTimeOffset(2026, 10, 3, 14, 0, 0, TimeSpan.Zero).AddHours(h).ToUnixTimeSeconds() }).ToList();

        // After the 2am change to +11:00, the local hours 7, 8 and 9 end at 20, 21 and 22 UTC; a
        // fixed +10:00 would have given 21, 22 and 23.
        var window = hours.FilterByHourRangeInADay(day, 6, 9, timeZones, sydney, transitions);

        // The transition's start date equals the requested day, so the change is found on 4
        // October itself.
        Assert.Equal(day, transitions!.Value.start.Date);
        Assert.Equal(new[] { 20, 21, 22 }, window.Select(w => w.EndTimeAsDateTimeOffset.Hour));
    }

    [Fact]
    public void Chart_axes_round_outward_to_the_interval_and_use_the_range_of_range_points()
    {
        // Rounding goes outward: 7.3 down to 5, -8 down to -10 (away from zero, not toward it), 12
        // up to 15, and 10 already on a multiple stays 10.
        Assert.Equal(5, ((double?)7.3).ToNearestLowerMultipleOfInterval(5));
        Assert.Equal(-10, ((double?)-8).ToNearestLowerMultipleOfInterval(5));
        Assert.Equal(15, ((double?)12).ToNearestUpperMultipleOfInterval(5));
        Assert.Equal(10, ((double?)10).ToNearestUpperMultipleOfInterval(5));
        // 0.3 stays 0.3 with a step of 0.1, despite neither having an exact binary representation.
        Assert.Equal(0.3, ((double?)0.3).ToNearestLowerMultipleOfInterval(0.1));
        Assert.Null(((double?)null).ToNearestUpperMultipleOfInterval(5));

        var time = new DateTime(2024, 3, 11);
        var points = new List<IDataPoint>
        {
            new DataPoint(time, 12.5, "degC", "F1"),
            new RangeDataPoint(time.AddDays(1), 21.2, -1.4, 9, "degC", false, "F1"),
            new DataPoint(time.AddDays(2), null, "degC", "F1"),
        };
        // Without an interval the minimum is the range point's low value, -1.4, and the null point
        // is skipped; with interval 2 it rounds to -2, and the maximum 21.2 rounds to 22.
        Assert.Equal(-1.4, points.GetMinValue());
        Assert.Equal(-2, points.GetMinValue(2));
        Assert.Equal(22, points.GetMaxValue(2));
        // 21.5 is 12.5 plus 9 from the range point; the null point adds nothing.
        Assert.Equal(21.5, points.SumValues(2));
        // An empty list has no maximum and yields null rather than 0.
        Assert.Null(new List<IDataPoint>().GetMaxValue(2));

        // Metric rain uses steps of 1, US rain 0.1, and US relative humidity 10.
        Assert.Equal(1, Constants.Charts.GetChartInterval(UnitSystem.Metric, Constants.Id.Phenomena.DailyPrecipitationId));
        Assert.Equal(1, Constants.Charts.GetChartInterval(UnitSystem.Metric, "Rain"));
        Assert.Equal(0.1, Constants.Charts.GetChartInterval(UnitSystem.US, "Rain"));
        Assert.Equal(10, Constants.Charts.GetChartInterval(UnitSystem.US, Constants.Id.Phenomena.RelativeHumidityId));
    }

    [Fact]
    public async Task Cached_data_is_keyed_by_caller_and_key_and_a_new_app_version_misses_old_entries()
    {
        // The in-memory cache is shared, so a Guid makes the key unique and no earlier entry can
        // match.
        var cache = BlobCache.InMemory;
        var fetches = 0;
        // The counter makes each fetch result distinct, so a cached answer and a fresh fetch can
        // be told apart.
        Task<string> Fetch() => Task.FromResult($"fetch {++fetches}");
        var key = "sites-" + Guid.NewGuid();

        var versionedKey = new CacheService(new FixedVersionService("2.1")).CreateVersionedCacheKey(key);
        // The versioned key is the base key, a hyphen and the app version.
        Assert.Equal(key + "-2.1", versionedKey);

        Assert.Equal("fetch 1", await cache.GetOrFetchObjectKeyedData(versionedKey, Fetch, caller: "RetrieveSites"));
        // The same caller and key hits the cache; a different caller fetches again, so the caller
        // is part of what identifies the entry.
        Assert.Equal("fetch 1", await cache.GetOrFetchObjectKeyedData(versionedKey, Fetch, caller: "RetrieveSites"));
        Assert.Equal("fetch 2", await cache.GetOrFetchObjectKeyedData(versionedKey, Fetch, caller: "RetrievePlantings"));

        var nextVersionKey = new CacheService(new FixedVersionService("2.2")).CreateVersionedCacheKey(key);
        // Version 2.2 yields a different key, so the entry stored under 2.1 is not found and a
        // third fetch runs.
        Assert.Equal("fetch 3", await cache.GetOrFetchObjectKeyedData(nextVersionKey, Fetch, caller: "RetrieveSites"));
    }

    /// <summary>
    /// Optional checks that a null nullable decimal passes through the decimal converter as null.
    /// </summary>
    private sealed class CachedValue
    {
        public decimal Value { get; set; }
        public decimal? Optional { get; set; }
    }

    /// <summary>
    /// Returns a fixed version so the expected versioned key can be written out in full.
    /// </summary>
    private sealed class FixedVersionService(string version) : IVersionService
    {
        public string CurrentVersion => version;
        public string CurrentBuild => "1";
    }

    private sealed class InMemoryPreferenceService : IPreferenceService
    {
        /// <summary>
        /// Values are stored as object and cast back on read; reading a key as a different type
        /// than it was stored with throws an InvalidCastException.
        /// </summary>
        private readonly Dictionary<string, object> values = new();

        /// <summary>
        /// A missing key yields default(T), so an unset enum reads as its zero value.
        /// </summary>
        public Task<T> Get<T>(string key) => Task.FromResult(values.TryGetValue(key, out var value) ? (T)value : default);
        public Task<bool> Set<T>(string key, T value) { values[key] = value; return Task.FromResult(true); }
        /// <summary>
        /// utilizeUserIdInKey is ignored; all keys share one dictionary.
        /// </summary>
        public Task<bool> GetBoolean(string key, bool defaultValue, bool utilizeUserIdInKey = true) => GetOr(key, defaultValue);
        public Task<DateTime> GetDate(string key, DateTime defaultValue) => GetOr(key, defaultValue);
        public Task<int> GetInt(string key, int defaultValue) => GetOr(key, defaultValue);
        public Task<string> GetSecureString(string key) => Get<string>(key);
        public Task<string> GetString(string key, string defaultValue) => GetOr(key, defaultValue);
        /// <summary>
        /// Invalidate and Remove both just delete the key and report whether it existed.
        /// </summary>
        public Task<bool> Invalidate(string key) => Task.FromResult(values.Remove(key));
        public Task<bool> Remove(string key) => Task.FromResult(values.Remove(key));
        public void RemoveSecureString(string key) => values.Remove(key);
        public Task<bool> SetBoolean(string key, bool value, bool utilizeUserIdInKey = true) => Set(key, value);
        public Task<bool> SetDate(string key, DateTime value) => Set(key, value);
        public Task<bool> SetInt(string key, int value) => Set(key, value);
        public Task<bool> SetSecureString(string key, string value) => Set(key, value);
        public Task<bool> SetString(string key, string value) => Set(key, value);

        private Task<T> GetOr<T>(string key, T defaultValue) => Task.FromResult(values.TryGetValue(key, out var value) ? (T)value : defaultValue);
    }
}
