using CybeTra.Host;
using Xunit;

namespace CybeTra.Tests;

/// <summary>
/// The app as the phone runs it: MauiProgram's app on the host's main thread (stubs/Host), against the
/// local API server on a loopback port, driven as the user drives it. One app per test process
/// (MAUI's platform state is static), so the tests that use it share the "App" collection.
/// </summary>
public sealed class AppHarness : IDisposable
{
    public AppHarness()
    {
        Server = new FarmApiServer();
        Environment.SetEnvironmentVariable("CYBETRA_API_BASE_URL", Server.BaseUrl);
        Session = new HostSession(Directory.CreateTempSubdirectory("cybetra-phone-").FullName);
    }

    public FarmApiServer Server { get; }

    public HostSession Session { get; }

    /// <summary>The screen as text, as the host prints it.</summary>
    public string Screen => Session.Screen;

    /// <summary>One user step (tap TEXT, type NAME TEXT, back, sleep, resume); returns the settled screen.</summary>
    public string Do(string command) => Session.Do(command);

    /// <summary>Signs in through the sign-in page the app opens at the start, once the app shows it or the tabs.</summary>
    public string SignedIn()
    {
        for (var i = 0; i < 50 && !Screen.Contains("[browser] sign-in page") && !Screen.Contains("[tabs]"); i++)
        {
            Thread.Sleep(100);
            Do("");
        }

        return Screen.Contains("[browser] sign-in page") ? Do("tap Sign in") : Screen;
    }

    public void Dispose() => Server.Dispose();
}

[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<AppHarness>
{
}
