/*
 * Checks the signed-in app's weather forecast screen and manager against data fetched
 * independently from the same server. The first test rebuilds tomorrow's summary and 6am–9am
 * window from the raw hourly arrays in site-local time, then matches them against the screen. The
 * second resolves the forecast manager from the app's container and checks that a failed call
 * emits the cached forecast before its error.
 */
using System.Reactive.Linq;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using CybeTra.Core.Managers.Interfaces;
using Xunit;

namespace CybeTra.Tests;

// Weather Forecast tab: days built from the server's 15-day hourly forecast, and the cached
// forecast when the fetch fails.
[Collection("App")]
public class WeatherForecastTests(AppHarness app)
{
    /// <summary>
    /// Converting timestamps to this zone makes "tomorrow" start at local midnight rather than UTC
    /// midnight.
    /// </summary>
    private static readonly TimeZoneInfo SiteZone = TimeZoneInfo.FindSystemTimeZoneById("Australia/Sydney");

    [Fact]
    public void Tomorrow_and_its_6_to_9am_window_show_the_servers_hourly_extremes_and_rain()
    {
        app.SignedIn();
        app.Do("tap Weather Forecast");
        // The forecast exactly as the server answered the app's own request.
        var request = app.Server.Log.Last(l => l.Contains("/weather/forecast/hourly/15day")).Split(' ')[1];
        // Fetching the logged path again gives the test the same data the app received.
        var feed = JsonNode.Parse(new HttpClient().GetStringAsync(app.Server.BaseUrl + request).Result)!;
        // A "units=e" query means imperial units; anything else is treated as metric.
        var (temperatureUnit, rainUnit) = request.Contains("units=e") ? ("°F", "in") : ("°C", "mm");
        var hours = feed["validTimeUtc"]!.AsArray().Select((t, i) => (Local: TimeZoneInfo.ConvertTimeFromUtc(DateTime.UnixEpoch.AddSeconds((int)t!), SiteZone),
            Temperature: (int)feed["temperature"]![i]!, Rain: (double)feed["qpf"]![i]!)).ToList();
        // Local midnight starting tomorrow.
        var day = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, SiteZone).Date.AddDays(1);
        // An hour's temperature is read at its end, its rain at its start.
        var temperatures = hours.Where(h => h.Local > day && h.Local <= day.AddDays(1)).Select(h => h.Temperature).ToList();
        // Rain counts the hours from 00:00 to 23:00, while temperatures use 01:00 to the next
        // day's 00:00.
        var rain = Math.Round(hours.Where(h => h.Local >= day && h.Local < day.AddDays(1)).Sum(h => h.Rain), 2);
        // This takes the readings at 07:00, 08:00 and 09:00.
        var morning = hours.Where(h => h.Local > day.AddHours(6) && h.Local <= day.AddHours(9)).Select(h => h.Temperature).ToList();

        // Each value sits on its own screen line, so the "|" separators mark line breaks.
        Assert.Contains($"{day:dddd}|{day:dd MMM}|{temperatures.Min()}|{temperatureUnit}|/|{temperatures.Max()}|{temperatureUnit}|{rain}{rainUnit}|", Lines(app.Screen));
        Assert.Contains($"6am - 9am|{morning.Min()}{temperatureUnit}/{morning.Max()}{temperatureUnit}|", Lines(app.Do($"tap {day:dddd}")));
    }

    [Fact]
    public void A_failed_fetch_gives_the_cached_forecast_and_then_the_error()
    {
        app.SignedIn();
        using var scope = app.Session.App.Services.CreateScope();
        var manager = ((IServiceProvider)scope.ServiceProvider.GetRequiredService<IContainerProvider>()).GetService<IWeatherForecastManager>();
        var fetched = manager.RetrieveFifteenDayWeatherForecast(-33.5, 150.5, "m", CancellationToken.None).Wait();

        // A cancelled request fails as an unreachable server does.
        var seen = manager.RetrieveFifteenDayWeatherForecast(-33.5, 150.5, "m", new CancellationToken(true)).Materialize().ToList().Wait();

        // 360 is 15 days × 24 hours.
        Assert.Equal(360, fetched.Count);
        // After Materialize, the first notification carries the cached values and the second
        // carries the error.
        Assert.True(seen[0].Value.Cached);
        Assert.Equal(fetched.Select(f => f.Temperature), seen[0].Value.Select(f => f.Temperature));
        Assert.NotNull(seen[1].Exception);
    }

    /// <summary>
    /// Trims each screen line and joins them with "|", so one expected string can span several
    /// lines.
    /// </summary>
    private static string Lines(string screen) => string.Join("|", screen.Split('\n').Select(l => l.Trim()));
}
