using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace CybeTra.Tests;

/// <summary>
/// What a host sets before the app starts (as the platform layer does): a dispatcher and the MAUI
/// Essentials the start calls, set through MAUI's internal SetDefault/SetCurrent.
/// </summary>
internal static class StartupTestHost
{
    private static int installed;

    public static void Install()
    {
        if (Interlocked.Exchange(ref installed, 1) == 1)
        {
            return;
        }

        DispatcherProvider.SetCurrent(new InlineDispatcher());
        Set(typeof(DeviceInfo), new TestDeviceInfo());
        Set(typeof(AppInfo), new TestAppInfo());
        Set(typeof(VersionTracking), new TestVersionTracking());
        Set(typeof(Preferences), new TestPreferences());
        Set(typeof(SecureStorage), new TestSecureStorage());
        Set(typeof(Connectivity), new TestConnectivity());
        Set(typeof(FileSystem), new TestFileSystem());
    }

    private static void Set(Type type, object implementation)
    {
        var method = type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                     ?? type.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        method!.Invoke(null, new[] { implementation });
    }

    /// <summary>Runs dispatched work at once on the calling thread.</summary>
    private sealed class InlineDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException();

        public IDispatcher GetForCurrentThread() => this;
    }

    private sealed class TestDeviceInfo : IDeviceInfo
    {
        public string Model => "Test";
        public string Manufacturer => "Test";
        public string Name => "Test phone";
        public string VersionString => "14";
        public Version Version => new(14, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Virtual;
    }

    private sealed class TestAppInfo : IAppInfo
    {
        public string PackageName => "com.alnenix.ralveviov2";
        public string Name => "CybeTra";
        public string VersionString => "1.0.0";
        public Version Version => new(1, 0, 0);
        public string BuildString => "0";
        public void ShowSettingsUI() { }
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    private sealed class TestVersionTracking : IVersionTracking
    {
        public void Track() { }
        public bool IsFirstLaunchForVersion(string version) => false;
        public bool IsFirstLaunchForBuild(string build) => false;
        public bool IsFirstLaunchEver => false;
        public bool IsFirstLaunchForCurrentVersion => false;
        public bool IsFirstLaunchForCurrentBuild => false;
        public string CurrentVersion => "1.0.0";
        public string CurrentBuild => "0";
        public string PreviousVersion => null;
        public string PreviousBuild => null;
        public string FirstInstalledVersion => CurrentVersion;
        public string FirstInstalledBuild => CurrentBuild;
        public IReadOnlyList<string> VersionHistory => new[] { CurrentVersion };
        public IReadOnlyList<string> BuildHistory => new[] { CurrentBuild };
    }

    private sealed class TestPreferences : IPreferences
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, object> values = new();

        private static string Key(string key, string sharedName) => $"{sharedName}/{key}";
        public bool ContainsKey(string key, string sharedName = null) => values.ContainsKey(Key(key, sharedName));
        public void Remove(string key, string sharedName = null) => values.TryRemove(Key(key, sharedName), out _);
        public void Clear(string sharedName = null)
        {
            foreach (var key in values.Keys.Where(k => k.StartsWith($"{sharedName}/")))
            {
                values.TryRemove(key, out _);
            }
        }
        public void Set<T>(string key, T value, string sharedName = null) => values[Key(key, sharedName)] = value;
        public T Get<T>(string key, T defaultValue, string sharedName = null) =>
            values.TryGetValue(Key(key, sharedName), out var value) && value is T typed ? typed : defaultValue;
    }

    private sealed class TestSecureStorage : ISecureStorage
    {
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> values = new();

        public Task<string> GetAsync(string key) => Task.FromResult(values.TryGetValue(key, out var value) ? value : null);
        public Task SetAsync(string key, string value)
        {
            values[key] = value;
            return Task.CompletedTask;
        }
        public bool Remove(string key) => values.TryRemove(key, out _);
        public void RemoveAll() => values.Clear();
    }

    private sealed class TestConnectivity : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    private sealed class TestFileSystem : IFileSystem
    {
        private static readonly string Folder = Directory.CreateTempSubdirectory("cybetra-startup-").FullName;

        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(Folder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(Folder, "files")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }
}
