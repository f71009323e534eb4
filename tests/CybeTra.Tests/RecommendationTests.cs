/*
 * Drives the shared app through the Recommendation tab with text steps and checks the rendered
 * screen, split into trimmed lines by Lines, against what the local server itself reports.
 * SuitableHoursPerDay asks the server's hourly reading endpoint for spray-window evaluations and
 * counts the true ones per site day, which gives the numbers that the grid and hourly-page tests
 * expect. The screen-driven tests call OnRecommendationTab first, because it signs in and backs
 * out to the tab's own page whatever earlier tests left open. The hourly error case instead builds
 * its view model from a page scope and hands it navigation parameters directly.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Prism.Ioc;
using Prism.Navigation;
using CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures;
using CybeTra.Core.ViewModels.DetailedCharts;
using Xunit;
using HourlyData = CybeTra.Core.Common.VisualStates.StandardOperatingProceduresHourlyData.DataAvailability;

namespace CybeTra.Tests;

// The Recommendation tab as the user drives it: the 7-day spray-window grid, the hourly page of a
// day and the recommendation config, on the local server's SOP evaluation.
[Collection("App")]
public class RecommendationTests(AppHarness app)
{
    /// <summary>
    /// Phenomena id passed as the phenomena= query value, so the reading request returns only the
    /// spray-window stream.
    /// </summary>
    private const string SprayWindow = "98c4bfda-3fe2-3843-9da3-b9f7338422c6";

    /// <summary>
    /// Site days are counted in this zone for both the grid headers and the server's hours, so the
    /// two agree whatever zone the test machine runs in.
    /// </summary>
    private static readonly TimeZoneInfo SiteZone = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");

    [Fact]
    public void The_grid_shows_the_servers_suitable_hours_per_day_under_the_days_from_today()
    {
        var lines = Lines(OnRecommendationTab());
        // Today is taken in the site zone; near midnight the site's date can differ from the
        // machine's.
        var today = TimeZoneInfo.ConvertTime(DateTimeOffset.Now, SiteZone);

        // Labels are the first three letters of each weekday in upper case, starting today; on a
        // Wednesday they run WED, THU … TUE, then Total.
        var days = Enumerable.Range(0, 7).Select(i => today.AddDays(i).DayOfWeek.ToString()[..3].ToUpperInvariant()).Append("Total");
        // Only the lines matching these labels are kept, and they must appear exactly in this
        // order, each as a tappable line.
        Assert.Equal(days.Select(d => "[tap] " + d), lines.Where(l => days.Any(d => l == "[tap] " + d)));
        Assert.Contains("Frost Risk", lines);
        Assert.Contains(lines, l => l.StartsWith("Rainfall: "));
        // The 8 lines after the Spray Window row label are its 7 day cells and the total cell.
        var row = lines.Skip(lines.IndexOf("Spray Window") + 1).Take(8).ToList();
        var expected = SuitableHoursPerDay(today);
        // With expected counts 5,12,0,0,3,8,10 the row must read those seven numbers, then 38h.
        Assert.Equal(expected.Select(h => h.ToString()).Append($"{expected.Sum()}h"), row);
    }

    [Fact]
    public void A_day_opens_its_24_hour_rule_grid_that_expands_and_moves_within_the_week()
    {
        var today = TimeZoneInfo.ConvertTime(DateTimeOffset.Now, SiteZone);
        var expected = SuitableHoursPerDay(today);

        OnRecommendationTab();

        // Taps tomorrow's header label, which opens that day's hourly page.
        var lines = Lines(app.Do("tap " + today.AddDays(1).DayOfWeek.ToString()[..3].ToUpperInvariant()));
        Assert.Contains($"{today.AddDays(1):ddd dd MMM}", lines);
        // The 24 hour labels use the invariant "htt" format: hour 0 gives 12AM, hour 13 gives 1PM,
        // and every line ending in AM or PM must be one of these, in order.
        Assert.Equal(Enumerable.Range(0, 24).Select(h => new DateTime(2000, 1, 1, h, 0, 0).ToString("htt", CultureInfo.InvariantCulture)), lines.Where(l => l.EndsWith("AM") || l.EndsWith("PM")));
        // The spray-window row header on the hourly page carries the same count the grid showed
        // for that day.
        Assert.Contains($"Spray Window ({expected[1]}h)", lines);

        // Tapping the row header expands it to show its rule rows.
        lines = Lines(app.Do($"tap Spray Window ({expected[1]}h)"));
        // The first four rule names under the expanded header, skipping non-letter lines and the
        // Frost row, must come in this order.
        Assert.Equal(new[] { "Wind Speed", "Delta-T", "Temperature", "Rain" }, lines.SkipWhile(l => !l.StartsWith("Spray Window (")).Skip(1).Where(l => char.IsLetter(l[0]) && !l.StartsWith("Frost")).Take(4));

        // Next day moves from day 1 to day 2, with the title and count both updated.
        lines = Lines(app.Do("tap HourlyChartNextDayButton"));
        Assert.Contains($"{today.AddDays(2):ddd dd MMM}", lines);
        Assert.Contains($"Spray Window ({expected[2]}h)", lines);
        // Two steps back from day 2 land on day 0.
        lines = Lines(app.Do("tap HourlyChartPreviousDayButton"));
        lines = Lines(app.Do("tap HourlyChartPreviousDayButton"));
        // Day 0 is titled Next 24 hours and has no previous-day button, so the week cannot be left
        // backwards.
        Assert.Contains("Next 24 hours", lines);
        Assert.DoesNotContain("[tap] HourlyChartPreviousDayButton", lines);

        // Close returns to the tab's own page.
        Assert.Contains("[page] Recommendation", app.Do("tap Close"));
    }

    [Fact]
    public void A_day_of_a_load_without_readings_opens_an_hourly_page_that_shows_the_load_error()
    {
        using var scope = app.Session.App.Services.CreateScope();
        // The view model is resolved through the Prism container in a fresh scope, as page
        // navigation builds it; the cast lets it be asked for as an IServiceProvider.
        var hourly = ((IServiceProvider)scope.ServiceProvider.GetRequiredService<IContainerProvider>()).GetRequiredService<StandardOperatingProceduresHourlyChartViewModel>();

        // What the Recommendation tab hands on after a load that returned no readings.
        hourly.OnNavigatedTo(new NavigationParameters
        {
            { "Information", new List<StandardOperatingProceduresReadings>() },
            { "WindDirectionsReadings", null },
            { "Index", 1 },
            { "RulesInfo", new List<StandardOperatingProceduresRulesInfo>() },
        });

        // An empty readings list with no wind directions must end in the load-error state, not in
        // an empty grid.
        Assert.Equal(HourlyData.LoadError, hourly.DataAvailabilityState);
    }

    [Fact]
    public void A_biofix_date_picked_in_the_config_is_saved_on_the_server_and_shown_on_reopening()
    {
        OnRecommendationTab();
        app.Do("tap cogsIcon");
        var lines = Lines(app.Do("tap Spray Window"));
        // The line under the Pokolbin Block heading holds its current date; it is read before edit
        // mode, while the date is plain text, and tapped once editing is on.
        var pokolbin = lines[lines.IndexOf("Pokolbin Block") + 1];

        app.Do("tap RecommendationConfigPageEditButton");
        app.Do("tap " + pokolbin);
        app.Do("type date 1 Oct 2026");
        // After OK the new date shows under the heading as a tappable line, because the page is
        // still in edit mode.
        Assert.Contains("Pokolbin Block\n[tap] 2026-10-01", string.Join("\n", Lines(app.Do("tap OK"))));
        // Confirm saves and leaves edit mode, which brings the Edit button back.
        Assert.Contains("[tap] RecommendationConfigPageEditButton", app.Do("tap Confirm"));
        app.Do("back");

        lines = Lines(app.Do("tap Spray Window"));
        // On reopening, the date reads back without the tap marker, since the page opens
        // read-only.
        Assert.Equal("2026-10-01", lines[lines.IndexOf("Pokolbin Block") + 1]);
        // The stored config on the server must hold the saved name and value pair, not just the
        // screen.
        Assert.Contains("\"name\":\"Pokolbin Block\",\"value\":\"2026-10-01\"", Get("/api/v1/PhenomenaStreamGroup/psg-loc-broke/SopsConfig"));
        app.Do("back");
        app.Do("back");
    }

    /// <summary>Signed in, on the Recommendation tab's own page.</summary>
    private string OnRecommendationTab()
    {
        app.SignedIn();
        var screen = app.Do("tap Recommendation");
        // Backs out at most 4 times until the Recommendation page is on top; both line endings are
        // checked because the page heading may be followed by either.
        for (var i = 0; i < 4 && !screen.Contains("[page] Recommendation\n") && !screen.Contains("[page] Recommendation\r"); i++)
        {
            screen = app.Do("back");
        }

        return screen;
    }

    /// <summary>The server's hourly spray-window evaluations still ahead, counted per site day where they hold.</summary>
    private int[] SuitableHoursPerDay(DateTimeOffset today)
    {
        // End is midnight at the start of the eighth site day, in today's offset; at 14:00 +10:00
        // on the 1st it is the 8th at 00:00 +10:00.
        var end = new DateTimeOffset(today.Date.AddDays(7), today.Offset).ToUnixTimeMilliseconds();
        var now = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        var readings = JObject.Parse(Get($"/api/v1/PhenomenaStreamGroup/psg-loc-broke/Reading?frequency=hourly&timeStart={now}&timeEnd={end}&sops=true&actuals=false&predictions=true&phenomena={SprayWindow}"));
        var counts = new int[7];
        // Only hours starting after now are counted, and only where sopEval is the string "true".
        foreach (var hour in readings["readings"]![0]!["data"]!.Where(d => (long)d["timeStart"]! > now && (string)d["value"]!["sopEval"] == "true"))
        {
            // The day index is the site-date difference from today: an hour at 03:00 site time
            // tomorrow adds 1 to counts[1].
            counts[(TimeZoneInfo.ConvertTime(DateTimeOffset.FromUnixTimeMilliseconds((long)hour["timeStart"]!), SiteZone).Date - today.Date).Days]++;
        }

        return counts;
    }

    private string Get(string path)
    {
        using var http = new HttpClient();
        // Each call uses its own client and waits for the body against the harness server's base
        // URL.
        return http.GetStringAsync(app.Server.BaseUrl + path).Result;
    }

    /// <summary>
    /// Splitting on '\n' and trimming drops any '\r' and the indentation; empty lines are removed,
    /// so indexes count only visible lines.
    /// </summary>
    private static List<string> Lines(string screen) => screen.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
}
