// Stand-in for the Akavache package: the cache itself, in memory and optionally kept in a JSON file.
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Entries held in memory; when a file path is given they are loaded from it on first use and
    /// written back to it by <see cref="Flush"/> (and when the process exits), so they survive a restart.
    /// </summary>
    public class KeyValueBlobCache : IBlobCache
    {
        private sealed class Entry
        {
            public string Value { get; set; }
            public DateTimeOffset CreatedAt { get; set; }
            public DateTimeOffset? ExpiresAt { get; set; }
        }

        private readonly object gate = new object();
        private readonly Func<string> filePathProvider;
        private Dictionary<string, Entry> entries;
        private string filePath;
        private bool dirty;

        /// <param name="filePathProvider">Where the entries are kept; null for a memory-only cache.
        /// Called on first use so the app's data folder can be set up before that.</param>
        public KeyValueBlobCache(Func<string> filePathProvider = null)
        {
            this.filePathProvider = filePathProvider;
            if (filePathProvider != null)
            {
                AppDomain.CurrentDomain.ProcessExit += (_, _) => FlushNow();
            }
        }

        public DateTimeKind? ForcedDateTimeKind { get; set; }

        public IObservable<Unit> Insert(string key, string data, DateTimeOffset? absoluteExpiration = null)
        {
            if (key == null) return Observable.Throw<Unit>(new ArgumentNullException(nameof(key)));
            lock (gate)
            {
                EnsureLoaded();
                entries[key] = new Entry { Value = data, CreatedAt = DateTimeOffset.UtcNow, ExpiresAt = absoluteExpiration };
                dirty = true;
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<string> Get(string key)
        {
            lock (gate)
            {
                var entry = Find(key);
                return entry == null
                    ? Observable.Throw<string>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."))
                    : Observable.Return(entry.Value);
            }
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            lock (gate)
            {
                return Observable.Return(Find(key)?.CreatedAt);
            }
        }

        public IObservable<Unit> Invalidate(string key)
        {
            lock (gate)
            {
                EnsureLoaded();
                if (key != null && entries.Remove(key)) dirty = true;
            }
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> Flush()
        {
            try
            {
                FlushNow();
                return Observable.Return(Unit.Default);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
        }

        private Entry Find(string key)
        {
            EnsureLoaded();
            if (key == null || !entries.TryGetValue(key, out var entry)) return null;
            if (entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= DateTimeOffset.UtcNow)
            {
                entries.Remove(key);
                dirty = true;
                return null;
            }
            return entry;
        }

        private void FlushNow()
        {
            lock (gate)
            {
                if (entries == null || !dirty || filePath == null) return;
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                var temp = filePath + ".tmp";
                File.WriteAllText(temp, JsonConvert.SerializeObject(entries, Formatting.Indented));
                File.Move(temp, filePath, overwrite: true);
                dirty = false;
            }
        }

        private void EnsureLoaded()
        {
            if (entries != null) return;
            entries = new Dictionary<string, Entry>();
            filePath = filePathProvider?.Invoke();
            if (filePath == null || !File.Exists(filePath)) return;

            var stored = JsonConvert.DeserializeObject<Dictionary<string, Entry>>(
                File.ReadAllText(filePath),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.DateTimeOffset });
            if (stored != null) entries = stored;
        }
    }
}
