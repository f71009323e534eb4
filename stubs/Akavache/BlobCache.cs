// Stand-in for the Akavache package: the shared caches (BlobCache) and the start-up call (Registrations).
using System.Reflection;

namespace Akavache
{
    /// <summary>The app's caches: LocalMachine and UserAccount kept in files under the app data folder, InMemory not kept.</summary>
    public static class BlobCache
    {
        private static readonly Lazy<IBlobCache> localMachine = new Lazy<IBlobCache>(() => CreatePersistent("LocalMachine"));
        private static readonly Lazy<IBlobCache> userAccount = new Lazy<IBlobCache>(() => CreatePersistent("UserAccount"));
        private static readonly Lazy<IBlobCache> inMemory = new Lazy<IBlobCache>(() => new KeyValueBlobCache { ForcedDateTimeKind = forcedDateTimeKind });
        private static DateTimeKind? forcedDateTimeKind;

        /// <summary>Names the app's cache folder; set by <see cref="Registrations.Start"/>.</summary>
        internal static string ApplicationName { get; set; }

        public static IBlobCache LocalMachine => localMachine.Value;

        public static IBlobCache UserAccount => userAccount.Value;

        public static IBlobCache InMemory => inMemory.Value;

        /// <summary>Dates read back from any of the caches are converted to this kind.</summary>
        public static DateTimeKind? ForcedDateTimeKind
        {
            get => forcedDateTimeKind;
            set
            {
                forcedDateTimeKind = value;
                if (localMachine.IsValueCreated) localMachine.Value.ForcedDateTimeKind = value;
                if (userAccount.IsValueCreated) userAccount.Value.ForcedDateTimeKind = value;
                if (inMemory.IsValueCreated) inMemory.Value.ForcedDateTimeKind = value;
            }
        }

        private static IBlobCache CreatePersistent(string name) =>
            new KeyValueBlobCache(() => Path.Combine(GetCacheFolder(), name + ".json")) { ForcedDateTimeKind = forcedDateTimeKind };

        /// <summary>
        /// The app data folder as MAUI reports it (the host sets it); where that is unavailable, the
        /// user's local application data folder under the application name.
        /// </summary>
        private static string GetCacheFolder()
        {
            try
            {
                var appData = Microsoft.Maui.Storage.FileSystem.AppDataDirectory;
                if (!string.IsNullOrEmpty(appData)) return Path.Combine(appData, "BlobCache");
            }
            catch (Exception)
            {
                // No MAUI file system on this platform: fall through to the .NET folder.
            }

            var name = ApplicationName ?? Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), name, "BlobCache");
        }
    }

    public static class Registrations
    {
        /// <summary>Sets the application name the caches are kept under.</summary>
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }
}
