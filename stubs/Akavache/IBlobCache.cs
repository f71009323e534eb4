// Stand-in for the Akavache package: the cache interface the project's cache services hand out.
using System.Reactive;

namespace Akavache
{
    /// <summary>A key/value store of serialised objects with creation times and optional expiry.</summary>
    public interface IBlobCache
    {
        /// <summary>When set, dates read back from the cache are converted to this kind.</summary>
        DateTimeKind? ForcedDateTimeKind { get; set; }

        IObservable<Unit> Insert(string key, string data, DateTimeOffset? absoluteExpiration = null);

        /// <summary>The stored data; fails with <see cref="KeyNotFoundException"/> for a missing or expired key.</summary>
        IObservable<string> Get(string key);

        /// <summary>When the entry was stored, or null for a missing or expired key.</summary>
        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<Unit> Invalidate(string key);

        /// <summary>Writes pending changes to the backing store (a file for the persistent caches).</summary>
        IObservable<Unit> Flush();
    }
}
