/*
 * End-to-end tests of the Growing Conditions tab and Locations page against the running app and a
 * local farm API server. A shared harness drives one signed-in app with text commands and returns
 * a text dump of the screen; the tests compare that dump with readings fetched straight from the
 * same server, using the app's own site offset and selected location. Daily fetches the expected
 * rain and water balance, while Sum and Points format them the way the screen shows them. PhoneOn
 * starts a separate server on an edited copy of the stub data, with a fresh phone, for cases
 * needing other data. The last test checks BaseDayChart's subscriptions with a minimal view model.
 */
using System.Globalization;
using System.Reactive.Subjects;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using CybeTra.ContentViews.Charts;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.ViewModels.Interfaces;
using Syncfusion.Maui.Charts;
using Xunit;

namespace CybeTra.Tests;

// The Growing Conditions tab's 7-day segments and the Locations page, from the start, on the server's data.
[Collection("App")]
public class GrowingConditionsTests(AppHarness app)
{
    const string Rain = "abf4dc15-6a36-3414-9d92-935c545c9dae", WaterBalance = "18324bba-cf1a-306f-86c7-3e8125cd73bd";
    const string Temperature = "ecaebe94-8ad8-321b-ac35-becc9c6961d3", Pressure = "5942441e-290d-3b17-b9f5-976ac306a9ac";
    const string LeafWetness = "bd26abf9-fd85-380e-892d-a6d32bb58717", SoilMoisture = "447fbc5f-8efb-34c4-842c-5aa25bcd1678";

    /// <summary>
    /// Resolved from the running app's services on every use, so it reflects whichever site and
    /// location the app currently has selected.
    /// </summary>
    IUserDataManager User => app.Session.App.Services.GetRequiredService<IUserDataManager>();

    /// <summary>
    /// Taps up to ten times until the signed-in output shows "[tabs]", then taps once more and
    /// returns that screen; if sign-in never shows, the last screen is returned anyway and the
    /// caller's assertions fail.
    /// </summary>
    string OnTab()
    {
        // On a slow start the sign-in page may open only after the first screen settled.
        for (var i = 0; i < 10 && !app.SignedIn().Contains("[tabs]"); i++) app.Do("tap Growing Conditions");
        return app.Do("tap Growing Conditions");
    }

    /// <summary>The server's daily rain and water balance for the selected location over the site-local days [fromDay, fromDay + 7).</summary>
    (JsonArray Rain, JsonArray WaterBalance) Daily(int fromDay)
    {
        // Today's site date at the site offset, so fromDay -7 covers the seven site days before
        // today and fromDay 1 the seven days from tomorrow.
        var midnight = new DateTimeOffset(DateTimeOffset.UtcNow.ToOffset(User.SiteTimeZoneOffset).Date, User.SiteTimeZoneOffset);
        var url = $"{app.Server.BaseUrl}/api/V1/PhenomenaStreamGroup/{User.WeatherLocation.PhenomenaStreamGroups[0].Id}/Reading?frequency=daily"
                  + $"&timeStart={midnight.AddDays(fromDay).ToUnixTimeMilliseconds()}&timeEnd={midnight.AddDays(fromDay + 7).ToUnixTimeMilliseconds()}&phenomena={Rain}&phenomena={WaterBalance}";
        using var http = new HttpClient();
        var readings = JsonNode.Parse(http.GetStringAsync(url).Result)!["readings"]!.AsArray();
        // Picks each phenomenon's series by id; First throws if the server leaves either one out.
        JsonArray Of(string id) => readings.First(r => (string)r!["phenomena"]!["id"] == id)!["data"]!.AsArray();
        return (Of(Rain), Of(WaterBalance));
    }

    // Rounded to 2 places and shown as a plain number, as the legend shows its series' total.
    static double Sum(JsonArray data) => Math.Round(data.Sum(d => (double)d!["value"]!["sum"]!), 2);

    /// <summary>
    /// Each point is written with its start time in site time and its value with up to two decimals
    /// in invariant culture, matching the series dump so the whole point list can be compared as
    /// one string.
    /// </summary>
    string Points(JsonArray data) => string.Join(" ", data.Select(d =>
        $"({DateTimeOffset.FromUnixTimeMilliseconds((long)d!["timeStart"]!).ToOffset(User.SiteTimeZoneOffset):dd/MM HH:mm} {((double)d["value"]!["sum"]!).ToString("0.##", CultureInfo.InvariantCulture)})"));

    [Fact]
    public void Past_seven_days_charts_carry_the_servers_week_of_readings()
    {
        OnTab();
        var screen = app.Do("tap Past 7 days");
        var (rain, waterBalance) = Daily(-7);

        Assert.Contains("[segments] Past 7 days *", screen);
        // The Past 7 days segment is expected to show ten charts.
        Assert.Equal(10, screen.Split('\n').Count(l => l.TrimStart().StartsWith("[chart]")));
        Assert.Contains($"{Sum(rain)} mm Total", screen);
        Assert.Contains($"{Sum(waterBalance)} mm Total", screen);
        Assert.Contains("[series ColumnSeries] 7 points: " + Points(rain), screen);

        // The day labels end before today's midnight in site time, whatever the phone's time zone (the machine's).
        var axis = Application.Current!.Windows[0].Navigation.ModalStack[^1].GetVisualTreeDescendants().OfType<PastSevenDaysRainfallChart>().Single()
            .GetVisualTreeDescendants().OfType<SfCartesianChart>().Single().XAxes[0];
        var today = DateTimeOffset.UtcNow.ToOffset(User.SiteTimeZoneOffset).Date;
        // Today's midnight gets an empty label and yesterday's a real one, so the axis stops at
        // the last complete site day.
        Assert.Equal("", axis.CreateLabel(today.ToOADate()));
        Assert.NotEqual("", axis.CreateLabel(today.AddDays(-1).ToOADate()));
    }

    [Fact]
    public void Next_seven_days_shows_the_eight_prediction_charts_from_tomorrow()
    {
        OnTab();
        var screen = app.Do("tap Next 7 days");
        var (rain, waterBalance) = Daily(1);

        Assert.Contains("[segments] Past 7 days | Next 7 days *", screen);
        // The Next 7 days segment shows eight charts instead of ten.
        Assert.Equal(8, screen.Split('\n').Count(l => l.TrimStart().StartsWith("[chart]")));
        Assert.Contains($"{Sum(waterBalance)} mm Total", screen);
        Assert.Contains("[series ColumnSeries] 7 points: " + Points(rain), screen);
    }

    /// <summary>Another phone on the server's data as <paramref name="change"/> leaves it: its output for the steps.</summary>
    static string PhoneOn(Action<JsonNode> change, params string[] steps)
    {
        // The stub file may contain comments, which the parser would reject without
        // CommentHandling.Skip.
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(FarmApiServer.RepoRoot, "stubs", "FarmApi", "farmdata.json")),
            documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })!;
        change(data);
        // Each call writes to its own temporary folders, so edited server data and phone state do
        // not carry over to other tests; the server is disposed when the method returns.
        var file = Path.Combine(Directory.CreateTempSubdirectory("cybetra-data-").FullName, "farmdata.json");
        File.WriteAllText(file, data.ToJsonString());
        using var server = new FarmApiServer(file);
        return SignInTests.Phone(server.BaseUrl, Directory.CreateTempSubdirectory("cybetra-phone-").FullName, steps);
    }

    [Fact]
    public void Next_seven_days_shows_humidity_at_a_location_without_temperature_or_pressure()
    {
        var output = PhoneOn(data =>
        {
            var weather = data["streamSets"]!["weather"]!.AsArray();
            // ToList takes the matches first, because removing from the JsonArray while
            // enumerating it would fail.
            foreach (var stream in weather.Where(s => (string)s!["phenomenaId"] is Temperature or Pressure).ToList()) weather.Remove(stream);
        }, "tap Sign in", "tap Next 7 days");

        // Only the output after the last "tap Next 7 days" is checked, so earlier screens cannot
        // satisfy the assertions.
        var screen = output[output.LastIndexOf("> tap Next 7 days")..];
        Assert.Contains("Humidity", screen);
        Assert.DoesNotContain("Pressure", screen);
    }

    [Fact]
    public void Sensor_depths_chart_apart_and_leave_no_series_behind_on_another_location()
    {
        // Broke Block (shown first) gets a second soil moisture sensor at 30 cm, kept at 45-50 %, and leaf wetness at 20 and 40 cm.
        var output = PhoneOn(data =>
        {
            // DeepClone is needed because a JsonNode can have only one parent; adding nodes that
            // still belong to the original set would throw.
            var streams = data["streamSets"]!["weather"]!.DeepClone().AsArray();
            var leafWetness = streams.First(s => (string)s!["phenomenaId"] == LeafWetness)!;
            leafWetness["depth"] = new JsonObject { ["value"] = 20, ["units"] = "cm" };
            var deeperLeafWetness = leafWetness.DeepClone();
            deeperLeafWetness["depth"]!["value"] = 40;
            var deeperSoilMoisture = streams.First(s => (string)s!["phenomenaId"] == SoilMoisture)!.DeepClone();
            deeperSoilMoisture["depth"]!["value"] = 30;
            // Both min and base are set to 45, and the test later expects every value of this
            // stream's chart to lie between 45 and 50.
            deeperSoilMoisture["min"] = 45;
            deeperSoilMoisture["base"] = 45;
            streams.Add(deeperLeafWetness);
            streams.Add(deeperSoilMoisture);
            data["streamSets"]!["depths"] = streams;
            // Points Broke Block's first stream group at the new "depths" set, leaving the other
            // locations on the original one.
            data["sites"]![0]!["locations"]!.AsArray().First(l => (string)l!["place_id"] == "loc-broke")!["psgs"]![0]!["streamSet"] = "depths";
        }, "tap Sign in", "tap 180 days", "tap EditTilesButton", "drag Soil Moisture Content 30 cm to Air Temperature",
            "tap GrowingConditionsTilesConfigurationPageBackIconGrid", "tap Soil moisture 30 cm", "tap Close",
            "tap Next 7 days", "tap Broke Block", "tap POKOLBIN BLOCK");

        // The tile's chart output lies between the tap on the tile and the tap on Close.
        var tileChart = output[output.IndexOf("> tap Soil moisture 30 cm")..output.IndexOf("> tap Close")];
        // Takes the value of each midnight point from the series dump.
        var values = System.Text.RegularExpressions.Regex.Matches(tileChart, @"\(\d\d/\d\d 00:00 ([\d.]+)\)").Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
        Assert.NotEmpty(values);
        Assert.All(values, v => Assert.InRange(v, 45, 50));

        // After switching to Pokolbin Block, which uses the original stream set, neither leaf
        // wetness depth series may remain from Broke Block.
        var pokolbin = output[output.LastIndexOf("> tap POKOLBIN BLOCK")..];
        Assert.Contains("[tap] Pokolbin Block", pokolbin);
        Assert.DoesNotContain("Leaf wetness 20 cm", pokolbin);
        Assert.DoesNotContain("Leaf wetness 40 cm", pokolbin);
    }

    [Fact]
    public void Locations_are_listed_with_latest_readings_searched_and_one_selected_for_the_tab()
    {
        OnTab();
        app.Do("tap Past 7 days");
        var current = User.WeatherLocation.Name;
        var screen = app.Do("tap " + current);
        Assert.Contains("[page] Locations", screen);

        // Each location's latest temperature, as the server's latest readings give it.
        using var http = new HttpClient();
        var latest = JsonNode.Parse(http.GetStringAsync($"{app.Server.BaseUrl}/api/v1/Reading/Latest?placeId={User.Site.Id}&unitOfMeasure=Temperature:degC").Result)!.AsArray();
        var temperatures = latest.First(p => (string)p!["phenomenaId"] == "Temperature")!["readings"]!.AsArray();
        Assert.All(temperatures, r => Assert.Contains($"{(double)r!["value"]!["average"]!:F1}°C", screen));

        var other = User.Site.Locations.First(l => l.Name != current).Name;
        // Typing the first four letters of another location filters the list so that only it, and
        // not the current one, is shown in upper case.
        screen = app.Do("type LocationsSearchBar " + other[..4]);
        Assert.Contains(other.ToUpperInvariant(), screen);
        Assert.DoesNotContain(current.ToUpperInvariant(), screen);
        Assert.Contains("No locations match your search.", app.Do("type LocationsSearchBar zzzz"));

        app.Do("tap LocationsPageClearSearchButton");
        // The list shows names in upper case, so the tap uses that form while the tab header shows
        // the name as stored.
        screen = app.Do("tap " + other.ToUpperInvariant());
        // Fetched after the selection, because Daily reads the newly selected location.
        var rainTotal = Sum(Daily(-7).Rain);

        Assert.Contains("[page] Growing Conditions", screen);
        Assert.Contains("[tap] " + other, screen);
        Assert.Contains($"{rainTotal} mm Total", screen);
    }

    [Fact]
    public void A_day_chart_bound_again_handles_each_load_of_its_view_model_once()
    {
        // Binding first, then second, then first again, then firing both models' loads checks that
        // the chart drops the old context's subscription on each change and holds just one for the
        // current one.
        var (first, second) = (new DayChartModel(), new DayChartModel());
        var chart = new CountingDayChart { BindingContext = first };
        chart.BindingContext = second;
        chart.BindingContext = first;

        first.Loads.OnNext(true);
        second.Loads.OnNext(true);

        Assert.Equal(1, chart.Loaded);
    }

    sealed class CountingDayChart : BaseDayChart
    {
        public int Loaded;
        /// <summary>
        /// Counts calls so the test can tell how many load notifications reached the chart.
        /// </summary>
        protected override void LoadedDataHandler() => Loaded++;
    }

    sealed class DayChartModel : IBaseDayChartViewModel
    {
        public readonly Subject<bool> Loads = new();
        public IObservable<bool> LoadedData => Loads;
        public IObservable<SelectedChartDataPoint> SelectedOADate { get; } = new Subject<SelectedChartDataPoint>();
        /// <summary>
        /// Uses the machine's local time, which is enough here because this test never reads chart
        /// dates.
        /// </summary>
        public DateTimeOffset NowInSiteTime => DateTimeOffset.Now;
        public IDiagnosticsService DiagnosticsService => null!;
    }
}
