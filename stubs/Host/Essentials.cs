// Stand-in for the Android platform side of MAUI Essentials: what the app calls, kept in the host's folder.
using System.Reflection;
using System.Text.Json;
using System.Web;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace CybeTra.Host;

public static class Essentials
{
    /// <summary>Sets each implementation through MAUI's internal SetDefault/SetCurrent, as the platform layer does.</summary>
    public static void Install(string folder, string version)
    {
        Set(typeof(FileSystem), new HostFileSystem(folder));
        Set(typeof(Preferences), new HostPreferences(Path.Combine(folder, "preferences.json")));
        Set(typeof(SecureStorage), new HostSecureStorage(Path.Combine(folder, "securestorage.json")));
        Set(typeof(DeviceInfo), new HostDeviceInfo());
        Set(typeof(AppInfo), new HostAppInfo(version));
        Set(typeof(VersionTracking), new HostVersionTracking(version));
        Set(typeof(Connectivity), new HostConnectivity());
        Set(typeof(WebAuthenticator), new HostWebAuthenticator());
        Set(typeof(Launcher), new HostLauncher());
        Set(typeof(Browser), new HostBrowser());
        Set(typeof(Email), new HostEmail());
        Set(typeof(PhoneDialer), new HostPhoneDialer());
    }

    private static void Set(Type type, object implementation)
    {
        var method = type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                     ?? type.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        method!.Invoke(null, new[] { implementation });
    }

    /// <summary>What the phone would open outside the app: printed as a line of the screen.</summary>
    public static void Opened(string what) => Console.WriteLine($"[opens] {what}");
}

internal sealed class HostFileSystem : IFileSystem
{
    public HostFileSystem(string folder)
    {
        AppDataDirectory = Directory.CreateDirectory(Path.Combine(folder, "files")).FullName;
        CacheDirectory = Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
    }

    public string CacheDirectory { get; }

    public string AppDataDirectory { get; }

    /// <summary>
    /// This stub has no app package: opening a file always throws FileNotFoundException and the
    /// exists check below always gives false, unlike MAUI on Android, which reads files bundled as
    /// app assets.
    /// </summary>
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);

    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

/// <summary>A string-keyed store kept as a JSON file.</summary>
internal class FileStore
{
    private readonly string path;
    protected readonly Dictionary<string, string> Values;

    public FileStore(string path)
    {
        this.path = path;
        Values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new();
    }

    protected void Save()
    {
        lock (Values)
        {
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }
}

internal sealed class HostPreferences : FileStore, IPreferences
{
    public HostPreferences(string path) : base(path)
    {
    }

    private static string Key(string key, string sharedName) => sharedName == null ? key : sharedName + "/" + key;

    public bool ContainsKey(string key, string sharedName = null) => Values.ContainsKey(Key(key, sharedName));

    public void Remove(string key, string sharedName = null)
    {
        Values.Remove(Key(key, sharedName));
        Save();
    }

    public void Clear(string sharedName = null)
    {
        foreach (var key in Values.Keys.Where(k => sharedName == null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
        {
            Values.Remove(key);
        }

        Save();
    }

    public void Set<T>(string key, T value, string sharedName = null)
    {
        Values[Key(key, sharedName)] = JsonSerializer.Serialize(value);
        Save();
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null) =>
        Values.TryGetValue(Key(key, sharedName), out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
}

internal sealed class HostSecureStorage : FileStore, ISecureStorage
{
    public HostSecureStorage(string path) : base(path)
    {
    }

    /// <summary>
    /// Values are kept in the JSON file as given, unlike MAUI's Android SecureStorage, which
    /// encrypts them before storing.
    /// </summary>
    public Task<string> GetAsync(string key) => Task.FromResult(Values.TryGetValue(key, out var value) ? value : null);

    public Task SetAsync(string key, string value)
    {
        Values[key] = value;
        Save();
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        var removed = Values.Remove(key);
        Save();
        return removed;
    }

    public void RemoveAll()
    {
        Values.Clear();
        Save();
    }
}

internal sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "Host";
    public string Manufacturer => "Host";
    public string Name => "Host phone";
    public string VersionString => "14";
    public Version Version => new(14, 0);
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

internal sealed class HostAppInfo : IAppInfo
{
    public HostAppInfo(string version) => VersionString = version;
    public string PackageName => "com.alnenix.ralveviov2";
    public string Name => "CybeTra";
    public string VersionString { get; }
    public Version Version => Version.Parse(VersionString);
    public string BuildString => Version.Build.ToString();
    public void ShowSettingsUI() => Essentials.Opened("app settings");
    public AppTheme RequestedTheme => AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
}

internal sealed class HostVersionTracking : IVersionTracking
{
    public HostVersionTracking(string version)
    {
        CurrentVersion = version;
        CurrentBuild = new Version(version).Build.ToString();
    }

    /// <summary>
    /// Track does nothing, every first-launch flag below is false and there is no previous version,
    /// unlike MAUI, which records version history in preferences and reports a first launch after
    /// an install or upgrade.
    /// </summary>
    public void Track()
    {
    }

    public bool IsFirstLaunchForVersion(string version) => false;
    public bool IsFirstLaunchForBuild(string build) => false;
    public bool IsFirstLaunchEver => false;
    public bool IsFirstLaunchForCurrentVersion => false;
    public bool IsFirstLaunchForCurrentBuild => false;
    public string CurrentVersion { get; }
    public string CurrentBuild { get; }
    public string PreviousVersion => null;
    public string PreviousBuild => null;
    public string FirstInstalledVersion => CurrentVersion;
    public string FirstInstalledBuild => CurrentBuild;
    public IReadOnlyList<string> VersionHistory => new[] { CurrentVersion };
    public IReadOnlyList<string> BuildHistory => new[] { CurrentBuild };
}

/// <summary>The phone's network: reachable while the API host (CYBETRA_API_BASE_URL) answers, none when it doesn't; unset, always reachable.</summary>
internal sealed class HostConnectivity : IConnectivity
{
    private static readonly Uri Api = Environment.GetEnvironmentVariable("CYBETRA_API_BASE_URL") is { Length: > 0 } url ? new Uri(url) : null;

    public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
    public NetworkAccess NetworkAccess => Api == null || Answers() ? NetworkAccess.Internet : NetworkAccess.None;

    private static bool Answers()
    {
        try
        {
            using var tcp = new System.Net.Sockets.TcpClient();
            return tcp.ConnectAsync(Api.Host, Api.Port).Wait(500);
        }
        catch (AggregateException)
        {
            return false;
        }
    }

    /// <summary>
    /// Handlers are dropped, so this event never fires, unlike MAUI on Android, which raises it
    /// when the network changes; NetworkAccess is instead probed on each read.
    /// </summary>
    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
}

/// <summary>The phone's browser during sign-in: shown over the app until the user signs in (the redirects are followed to the app's callback) or cancels; other pages are followed at once.</summary>
internal sealed class HostWebAuthenticator : IWebAuthenticator
{
    public static HostWebAuthenticator Open { get; private set; }

    private WebAuthenticatorOptions options;
    private TaskCompletionSource<WebAuthenticatorResult> result;

    public string Url => options.Url.GetLeftPart(UriPartial.Path);

    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options) => AuthenticateAsync(options, CancellationToken.None);

    public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions options, CancellationToken cancellationToken)
    {
        var browser = new HostWebAuthenticator { options = options, result = new TaskCompletionSource<WebAuthenticatorResult>() };
        // Only a sign-in (an authorize request) waits for the user; any other page (e.g. sign-out) goes back to the app by itself.
        if (HttpUtility.ParseQueryString(options.Url.Query)["response_type"] != null)
        {
            Open = browser;
        }
        else
        {
            browser.SignIn();
        }

        return browser.result.Task;
    }

    public void Cancel()
    {
        Open = null;
        result.TrySetException(new TaskCanceledException("the user closed the browser"));
    }

    public void SignIn()
    {
        Open = null;
        Task.Run(async () =>
        {
            try
            {
                result.TrySetResult(await FollowRedirects());
            }
            catch (Exception e)
            {
                result.TrySetException(e);
            }
        });
    }

    private async Task<WebAuthenticatorResult> FollowRedirects()
    {
        using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
        var url = options.Url;
        for (var i = 0; i < 10; i++)
        {
            var response = await http.GetAsync(url);
            var location = response.Headers.Location;
            if (location == null)
            {
                throw new TaskCanceledException($"sign-in page answered {(int)response.StatusCode} without a redirect");
            }

            url = location.IsAbsoluteUri ? location : new Uri(url, location);
            if (url.Scheme == options.CallbackUrl.Scheme && !url.Scheme.StartsWith("http"))
            {
                var values = HttpUtility.ParseQueryString(url.Query.TrimStart('?') + "&" + url.Fragment.TrimStart('#'));
                return new WebAuthenticatorResult(values.AllKeys.Where(k => !string.IsNullOrEmpty(k)).ToDictionary(k => k, k => values[k]));
            }
        }

        throw new TaskCanceledException("too many redirects");
    }
}

internal sealed class HostLauncher : ILauncher
{
    /// <summary>
    /// Only http and https count as openable, and OpenAsync prints the target and reports success,
    /// unlike MAUI, which asks Android whether an app can handle the URI.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri.Scheme is "http" or "https");
    public Task<bool> OpenAsync(Uri uri)
    {
        Essentials.Opened(uri.ToString());
        return Task.FromResult(true);
    }

    public Task<bool> OpenAsync(OpenFileRequest request)
    {
        Essentials.Opened(request.File?.FullPath);
        return Task.FromResult(true);
    }

    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

internal sealed class HostBrowser : IBrowser
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        Essentials.Opened("browser " + uri);
        return Task.FromResult(true);
    }
}

internal sealed class HostEmail : IEmail
{
    /// <summary>
    /// Fixed to true, like the dialer's IsSupported, whereas MAUI on Android reports whether the
    /// device can handle the request.
    /// </summary>
    public bool IsComposeSupported => true;

    public Task ComposeAsync(EmailMessage message)
    {
        Essentials.Opened($"email to {string.Join(", ", message.To ?? new())}, subject \"{message.Subject}\"");
        return Task.CompletedTask;
    }
}

internal sealed class HostPhoneDialer : IPhoneDialer
{
    public bool IsSupported => true;
    public void Open(string number) => Essentials.Opened("phone " + number);
}
