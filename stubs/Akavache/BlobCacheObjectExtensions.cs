// Stand-in for the Akavache package: the object (JSON) operations the project calls on IBlobCache.
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Splat;

namespace Akavache
{
    public static class BlobCacheObjectExtensions
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache cache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            string data;
            try
            {
                data = Serialize(value);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
            return cache.Insert(key, data, absoluteExpiration);
        }

        /// <summary>The stored object; a missing or expired key fails with <see cref="KeyNotFoundException"/>.</summary>
        public static IObservable<T> GetObject<T>(this IBlobCache cache, string key) =>
            cache.Get(key).Select(data => Deserialize<T>(cache, data));

        /// <summary>
        /// The stored object if there is one; otherwise <paramref name="fetchFunc"/> runs and its
        /// result is stored (until <paramref name="absoluteExpiration"/>) and returned.
        /// </summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null) =>
            Observable.FromAsync(async () =>
            {
                if (await cache.GetCreatedAt(key) != null)
                {
                    try
                    {
                        return await cache.GetObject<T>(key);
                    }
                    catch (KeyNotFoundException)
                    {
                        // Expired between the two reads: fetch below.
                    }
                }

                var fresh = await fetchFunc();
                await cache.InsertObject(key, fresh, absoluteExpiration);
                return fresh;
            });

        /// <summary>
        /// Emits the stored object first (if there is one), then, when nothing is stored or
        /// <paramref name="fetchPredicate"/> says so for the stored entry's creation time (always when
        /// it is null), runs <paramref name="fetchFunc"/>, stores the result and emits it.
        /// </summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache cache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null) =>
            Observable.Create<T>(async (observer, cancellationToken) =>
            {
                var createdAt = await cache.GetCreatedAt(key);
                var hasCached = false;
                if (createdAt != null)
                {
                    T cached = default;
                    try
                    {
                        cached = await cache.GetObject<T>(key);
                        hasCached = true;
                    }
                    catch (KeyNotFoundException)
                    {
                        // Expired between the two reads: treated as nothing stored.
                    }
                    if (hasCached) observer.OnNext(cached);
                }

                if (hasCached && fetchPredicate != null && !fetchPredicate(createdAt.Value))
                {
                    observer.OnCompleted();
                    return;
                }

                cancellationToken.ThrowIfCancellationRequested();
                var fresh = await fetchFunc();
                await cache.InsertObject(key, fresh, absoluteExpiration);
                observer.OnNext(fresh);
                observer.OnCompleted();
            });

        /// <summary>The settings the app registered in Splat's locator, the defaults otherwise.</summary>
        private static JsonSerializerSettings GetSettings() =>
            Locator.Current.GetService<JsonSerializerSettings>() ?? new JsonSerializerSettings();

        private static string Serialize<T>(T value)
        {
            var serializer = JsonSerializer.Create(GetSettings());
            using var writer = new StringWriter();
            serializer.Serialize(writer, value, typeof(T));
            return writer.ToString();
        }

        private static T Deserialize<T>(IBlobCache cache, string data)
        {
            var serializer = JsonSerializer.Create(GetSettings());
            switch (cache.ForcedDateTimeKind)
            {
                case DateTimeKind.Utc:
                    serializer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
                    break;
                case DateTimeKind.Local:
                    serializer.DateTimeZoneHandling = DateTimeZoneHandling.Local;
                    break;
                case DateTimeKind.Unspecified:
                    serializer.DateTimeZoneHandling = DateTimeZoneHandling.Unspecified;
                    break;
            }
            using var reader = new JsonTextReader(new StringReader(data));
            return serializer.Deserialize<T>(reader);
        }
    }
}
