using System.Text.Json.Nodes;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.ViewModels.GrowingConditions;
using Xunit;

namespace CybeTra.Tests;

// The 180-days view of the Growing Conditions tab, driven as the user drives it, its values checked
// against the local server's answers.
[Collection("App")]
public class OneEightyDaysTests(AppHarness app)
{
    /// <summary>
    /// Phenomenon id sent as the `phenomena` filter of every Readings query. Because only this one
    /// phenomenon is asked for, the answer's readings are taken at index 0.
    /// </summary>
    private const string Temperature = "ecaebe94-8ad8-321b-ac35-becc9c6961d3";

    /// <summary>
    /// Signs in if needed, then opens the segment. Returns the trimmed screen lines, so that After
    /// and IndexOf can match whole lines exactly.
    /// </summary>
    private List<string> Open180Days()
    {
        app.SignedIn();
        app.Do("tap Growing Conditions");
        return Lines(app.Do("tap 180 days"));
    }

    /// <summary>
    /// Hour of the clock in the site's zone, not the test machine's, since the prediction point
    /// counts depend on it. At 15:xx Sydney time, today's series has 25 - 15 = 10 points.
    /// </summary>
    private static int SiteHour => TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney")).Hour;

    private static List<string> Lines(string screen) => screen.Split('\n').Select(l => l.Trim()).ToList();

    /// <summary>
    /// Gives the line that follows the first exact match of `line`.
    /// </summary>
    private static string After(List<string> lines, string line) => lines[lines.IndexOf(line) + 1];

    /// <summary>The server's readings of one phenomenon of the shown location's stream group.</summary>
    private JsonArray Readings(string frequency, DateTimeOffset start, DateTimeOffset end)
    {
        // Uses the stream group of the location the app's user data holds, so the query matches
        // the signed-in site the screen shows.
        var psg = app.Session.App.Services.GetRequiredService<IUserDataManager>().WeatherLocation.PhenomenaStreamGroups.First().Id;
        using var http = new HttpClient();
        // Both ends of the range are Unix milliseconds.
        var url = $"{app.Server.BaseUrl}/api/v1/PhenomenaStreamGroup/{psg}/Reading?frequency={frequency}&phenomena={Temperature}&timeStart={start.ToUnixTimeMilliseconds()}&timeEnd={end.ToUnixTimeMilliseconds()}";
        return JsonNode.Parse(http.GetStringAsync(url).Result)!["readings"]![0]!["data"]!.AsArray();
    }

    [Fact]
    public void Today_summary_and_tiles_show_the_current_readings()
    {
        var lines = Open180Days();

        var now = DateTimeOffset.UtcNow;
        // Takes the latest raw reading that started before now within the last two hours. Last
        // throws if that window is empty.
        var current = Readings("raw", now.AddHours(-2), now).Last(r => (long)r!["timeStart"]! < now.ToUnixTimeMilliseconds())!;
        Assert.Contains("Today", lines);
        // Predictions run hourly from the current hour to the end of the site's day.
        Assert.Contains(lines, l => l.StartsWith($"[series TempPredictionSeries] {25 - SiteHour} points"));
        // The tile shows one decimal, so 18.46 must appear as "18.5".
        Assert.Equal(((double)current["value"]!["average"]!).ToString("F1"), After(lines, "Avg temperature"));
        Assert.Contains("Tomorrow", lines);
    }

    [Fact]
    public void Calendar_switches_between_temperature_and_rain_and_rain_only()
    {
        // Counts the calendar lines between the "Sun" header and the summary heading. There are 28
        // day cells, each 4 lines with temperatures and rain and 2 lines with rain only.
        int CalendarLines(List<string> lines) => lines.IndexOf("28 Day Summary") - lines.IndexOf("Sun") - 1;
        Assert.Equal(28 * 4, CalendarLines(Open180Days()));

        var rainOnly = Lines(app.Do("tap Temps & rain"));
        Assert.Contains("Rain only", rainOnly);
        Assert.Equal(28 * 2, CalendarLines(rainOnly));

        Assert.Equal(28 * 4, CalendarLines(Lines(app.Do("tap Rain only"))));
        Assert.Contains("[page] Calendar Forecast", app.Do("tap InfoButton"));
        // clear.png closes the forecast and returns to the segment bar, with 180 days still
        // starred as selected.
        Assert.Contains("[segments] Past 7 days | Next 7 days | 180 days *", app.Do("tap clear.png"));
    }

    [Fact]
    public void Monthly_summary_expands_and_collapses()
    {
        // Month name in the current culture and machine clock. It must equal the label of the
        // current month's header.
        var month = DateTime.Now.ToString("MMMM");
        // The month starts collapsed. Each tap on its header toggles the rain chart.
        Assert.DoesNotContain("[chart] RainChart", string.Join("\n", Open180Days()));

        Assert.Contains("[chart] RainChart", app.Do("tap " + month));
        Assert.DoesNotContain("[chart] RainChart", app.Do("tap " + month));
    }

    [Fact]
    public void Tiles_follow_the_saved_tile_configuration()
    {
        Open180Days();
        Assert.Contains("Configure tiles", app.Do("tap EditTilesButton"));
        app.Do("drag Soil Moisture Content 10 cm to Air Temperature");

        var lines = Lines(app.Do("tap GrowingConditionsTilesConfigurationPageBackIconGrid"));
        Assert.Equal("[tap] Soil moisture 10 cm", After(lines, "[tap] EditTilesButton"));
        Assert.DoesNotContain("Avg leaf wetness", lines);

        var saved = Lines(app.Do("tap EditTilesButton"));
        Assert.Equal("Soil Moisture Content 10 cm", After(saved, "Configure tiles"));
        // The second drag puts Avg temperature back in first place, which other tests in this
        // class look for.
        app.Do("drag Soil Moisture Content 10 cm to Leaf Wetness");
        Assert.Equal("[tap] Avg temperature", After(Lines(app.Do("tap GrowingConditionsTilesConfigurationPageBackIconGrid")), "[tap] EditTilesButton"));
    }

    [Fact]
    public void Fourteen_days_chart_toggles_its_series_and_closes()
    {
        Open180Days();
        var chart = app.Do("tap expand_chart");
        Assert.Contains("[page] Next Fourteen Days Chart", chart);
        // Hourly points from the current site hour to the end of the fourteenth day. At 15:xx this
        // is 14 * 24 + 1 - 15 = 322.
        Assert.Contains($"[series TempPredictionSeries] {14 * 24 + 1 - SiteHour} points", chart);

        Assert.DoesNotContain("TempPredictionSeries", app.Do("tap Temp"));
        Assert.DoesNotContain("[series ColumnSeries]", app.Do("tap Rain"));
        Assert.DoesNotContain("WindPredictionSeries", app.Do("tap Wind"));
        Assert.Contains($"[series TempPredictionSeries] {14 * 24 + 1 - SiteHour} points", app.Do("tap Temp"));
        app.Do("tap Rain");
        app.Do("tap Wind");

        Assert.Contains("[segments] Past 7 days | Next 7 days | 180 days *", app.Do("tap clear.png"));

        // Before a chart has loaded (or after a failed load) the legend's toggles change nothing.
        using var scope = app.Session.App.Services.CreateScope();
        // Built from a fresh scope and never navigated to, so no chart has been loaded.
        var unloaded = ((IServiceProvider)scope.ServiceProvider.GetRequiredService<IContainerProvider>()).GetRequiredService<NextFourteenDaysChartViewModel>();
        foreach (ICommand toggle in new[] { unloaded.ToggleTemperatureCommand, unloaded.ToggleRainCommand, unloaded.ToggleWindCommand })
        {
            toggle.Execute(null);
        }

        // Toggling with no chart must neither throw nor create one.
        Assert.Null(unloaded.FourteenDaysChart);
    }

    [Fact]
    public void A_tapped_tile_shows_its_daily_chart_until_closed()
    {
        Open180Days();
        var lines = Lines(app.Do("tap Avg temperature"));

        var sydney = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");
        var today = TimeZoneInfo.ConvertTime(DateTimeOffset.UtcNow, sydney);
        // Midnight of the site's day, keeping the site's offset, so that the daily query covers
        // exactly that day.
        today = new DateTimeOffset(today.Date, today.Offset);
        var average = (double)Readings("daily", today, today.AddDays(1))[0]!["value"]!["average"]!;
        Assert.Contains("[page] Single Condition Chart", lines);
        Assert.Contains("Air Temperature  °C", lines);
        // Tomorrow's midnight point carries today's daily average with at most two decimals, e.g.
        // 18.5 or 18.46.
        Assert.Contains($"[series PredictionsDataSeries] 13 points: ({today.AddDays(1):dd/MM} 00:00 {average:0.##})", string.Join("\n", lines));

        Assert.Contains("[segments] Past 7 days | Next 7 days | 180 days *", app.Do("tap Close"));
    }
}
