/*
 * Drives the shared app through Settings to switch the site and the unit system, then reads the
 * other tabs to see the change. The helpers check each Settings screen response along the way.
 * Each test restores Hunter Valley Vineyard or metric units in a finally block, so later tests in
 * the collection start from those, and then checks that the restore shows. Requests counts server
 * log lines to show that the new site caused fresh requests.
 */
using Xunit;

namespace CybeTra.Tests;

// The Settings tab as the user drives it: switching the site and the unit system changes what the
// other tabs show. Each test puts the app back as it found it.
[Collection("App")]
public class SettingsTests(AppHarness app)
{
    [Fact]
    public void Switching_the_site_shows_the_new_sites_location_and_loads_its_readings()
    {
        SwitchSite("Riverina Orchard");
        // The finally block restores the default site even when an assertion fails, so later tests
        // sharing the app are not left on another site.
        try
        {
            // Counted before the tab is opened, so the check after it shows the tab itself made
            // new requests for the new site's group.
            var requestsBefore = Requests("psg-loc-north-orchard");
            var growingConditions = app.Do("tap Growing Conditions");

            Assert.Contains("North Orchard", growingConditions);
            Assert.DoesNotContain("Broke Block", growingConditions);
            Assert.True(Requests("psg-loc-north-orchard") > requestsBefore);
            Assert.Contains("North Orchard", app.Do("tap Weather Forecast"));
        }
        finally
        {
            SwitchSite("Hunter Valley Vineyard");
        }

        // Runs after the restore, showing the original site's location is back on Growing
        // Conditions.
        Assert.Contains("Broke Block", app.Do("tap Growing Conditions"));
    }

    [Fact]
    public void Choosing_US_customary_units_shows_readings_in_them_on_the_other_tabs()
    {
        ChooseUnits("US Customary");
        try
        {
            var growingConditions = app.Do("tap Growing Conditions");
            Assert.Contains("°F", growingConditions);
            Assert.DoesNotContain("°C", growingConditions);
            Assert.Contains("mph", app.Do("tap Weather Forecast"));
        }
        finally
        {
            ChooseUnits("Metric");
        }

        Assert.Contains("°C", app.Do("tap Growing Conditions"));
    }

    private void SwitchSite(string site)
    {
        app.SignedIn();
        app.Do("tap Settings");
        // The site list must offer the site before it is tapped; the tap must then confirm it as
        // the selected site.
        Assert.Contains(site, app.Do("tap Your sites"));
        Assert.Contains($"Selected site: {site}", app.Do($"tap {site}"));
    }

    private void ChooseUnits(string units)
    {
        app.SignedIn();
        app.Do("tap Settings");
        app.Do("tap Units");
        // The chosen option is shown with a trailing " *" marker.
        Assert.Contains($"{units} *", app.Do($"tap {units}"));
        // Back must return to the Settings page, so the next tab tap starts from there.
        Assert.Contains("[page] Settings", app.Do("back"));
    }

    private int Requests(string text)
    {
        // The log list is locked while it is counted, the same way other readers of the server log
        // lock it, so the count is taken as one read.
        lock (app.Server.Log)
        {
            return app.Server.Log.Count(line => line.Contains(text));
        }
    }
}
