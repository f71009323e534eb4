using System.Diagnostics;
using Microsoft.Maui.Controls;
using CybeTra.Views.Welcome;
using Xunit;

namespace CybeTra.Tests;

// Start, sign-in and sign-out as the user does them, on the shared app against the local server.
[Collection("App")]
public class SignInTests(AppHarness app)
{
    [Fact]
    public void Signing_in_opens_the_tabs_on_growing_conditions_and_tells_the_server()
    {
        // A first start opens the sign-in page by itself; after other tests the user signs out and taps Login.
        if (!app.Screen.Contains("[page] Welcome"))
        {
            SignOut();
            app.Do("tap Login");
        }

        var screen = Showing("[browser] sign-in page");
        Assert.Contains("[page] Welcome", screen);
        var seen = app.Server.Log.Count;

        screen = app.Do("tap Sign in");

        Assert.Contains("[tab] Settings\n  [tab] Growing Conditions *\n  [tab] Recommendation\n  [tab] Weather Forecast", screen.ReplaceLineEndings("\n"));
        Assert.True(ServerLogged(seen, "user event: UserLoggedIn"));
    }

    [Fact]
    public void Signing_out_goes_back_to_welcome_which_waits_for_login()
    {
        app.SignedIn();
        var whileSignedOut = SignOut();
        app.Do("tap Login");
        var screen = Showing("[browser] sign-in page");

        Assert.Contains(whileSignedOut, l => l.StartsWith("sign-out"));
        // Welcome neither checked the version nor started signing in until Login was tapped.
        Assert.DoesNotContain(whileSignedOut, l => l.Contains("/versions") || l.Contains("openid-configuration"));
        Assert.Contains("[browser] sign-in page", screen);
        Assert.Contains("[page] Welcome", screen);
        Assert.Contains("[tab] Growing Conditions *", app.Do("tap Sign in"));

        // The tabs left at the first sign-out no longer answer a later one: one Welcome page a sign-out.
        var welcomePages = WelcomePages();
        SignOut();
        Assert.Equal(welcomePages + 1, WelcomePages());
        app.Do("tap Login");
        Showing("[browser] sign-in page");
        app.Do("tap Sign in");
    }

    [Fact]
    public void A_newer_android_version_opens_the_update_popup_instead_of_signing_in()
    {
        using var server = new FarmApiServer("farmdata.update.json");

        var output = Phone(server.BaseUrl, Directory.CreateTempSubdirectory("cybetra-phone-").FullName, "tap Update now");

        Assert.Contains("[page] App Update", output);
        Assert.Contains("[opens] browser https://play.google.com/store/apps/details?id=", output);
        Assert.DoesNotContain("[browser] sign-in page", output);
    }

    [Fact]
    public void A_second_start_opens_the_tabs_after_refreshing_the_token_before_any_api_call()
    {
        using var server = new FarmApiServer();
        var folder = Directory.CreateTempSubdirectory("cybetra-phone-").FullName;
        Phone(server.BaseUrl, folder, "tap Sign in");
        int seen;
        lock (server.Log)
        {
            seen = server.Log.Count;
        }

        var output = Phone(server.BaseUrl, folder);

        Assert.StartsWith("---\n[page] Splash\n---\n---\n[tabs]", output[output.IndexOf("---")..].ReplaceLineEndings("\n"));
        var requests = server.Log.Skip(seen).Where(l => l.StartsWith("POST") || l.StartsWith("GET")).ToList();
        Assert.StartsWith("POST /oauth/token -> 200", requests[0]);
    }

    [Fact]
    public void Offline_welcome_shows_the_offline_message_instead_of_signing_in()
    {
        var output = Phone("http://127.0.0.1:9", Directory.CreateTempSubdirectory("cybetra-phone-").FullName);

        Assert.Contains("[toast] You are offline.", output);
        Assert.DoesNotContain("[browser] sign-in page", output);
    }

    /// <summary>Settings, Log out; on Android the app goes back to Welcome after 5 s. Returns the server's lines meanwhile.</summary>
    private List<string> SignOut()
    {
        app.Do("tap Settings");
        var seen = app.Server.Log.Count;
        app.Do("tap Log out");
        Thread.Sleep(6000);
        return Logged(seen);
    }

    /// <summary>The Welcome pages the window holds open over one another.</summary>
    private static int WelcomePages() =>
        Application.Current!.Windows[0].Page!.Navigation.ModalStack.Count(page => page is NavigationPage { CurrentPage: WelcomePage });

    /// <summary>The screen once it shows <paramref name="text"/>: a step settles while the app may still wait on the server.</summary>
    private string Showing(string text)
    {
        for (var i = 0; i < 25 && !app.Screen.Contains(text); i++)
        {
            Thread.Sleep(200);
            app.Do("");
        }

        return app.Screen;
    }

    /// <summary>The host (another phone, as the server is read at start) on <paramref name="folder"/>: its output for the steps.</summary>
    internal static string Phone(string apiBaseUrl, string folder, params string[] steps)
    {
        var host = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
        host.ArgumentList.Add(Path.Combine(FarmApiServer.RepoRoot, "stubs", "Host", "bin", "Debug", "net10.0", "CybeTra.Host.dll"));
        host.ArgumentList.Add(folder);
        host.Environment["CYBETRA_API_BASE_URL"] = apiBaseUrl;
        using var phone = Process.Start(host)!;
        phone.StandardInput.Write(string.Join("\n", steps.Append("quit")) + "\n");
        return phone.StandardOutput.ReadToEnd();
    }

    private bool ServerLogged(int seen, string start)
    {
        for (var i = 0; i < 50 && !Logged(seen).Any(l => l.StartsWith(start)); i++)
        {
            Thread.Sleep(100);
        }

        return Logged(seen).Any(l => l.StartsWith(start));
    }

    private List<string> Logged(int seen)
    {
        lock (app.Server.Log)
        {
            return app.Server.Log.Skip(seen).ToList();
        }
    }
}
