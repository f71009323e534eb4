/*
 * Wrappers over Akavache's IBlobCache that build each cache key from the calling member's name
 * plus a caller-supplied key. Two different methods passing the same key therefore get separate
 * entries. The two ICacheable variants set Cached to false on any non-null result that comes from
 * the fetch function. The plain variant passes its fetch function through unchanged.
 */
using System.Runtime.CompilerServices;
using Akavache;
using CybeTra.Core.Managers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.ResponseData;

namespace CybeTra.Core.Extensions
{
    public static class CacheExtensions
    {
        public static IObservable<T> GetAndFetchLatestKeyedData<T, TKey>(this IBlobCache cache, TKey key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, [CallerMemberName] string caller = null) where T : ICacheable
        {
            //Generate a unique string value based on the called method.
            var cacheKey = $"{caller}/{key}";
            // Akavache may emit the cached value first and then the freshly fetched one;
            // fetchPredicate receives the cached entry's date and decides whether to fetch.
            return cache.GetAndFetchLatest(cacheKey, async () =>
            {
                var response = await fetchFunc();
                // A null fetch result is passed back as-is, skipping the flag.
                if (response == null) return response;

                response.Cached = false;
                return response;
            }, fetchPredicate);
        }

        public static IObservable<T> GetOrFetchCacheableObjectKeyedData<T, TKey>(this IBlobCache cache, TKey key, Func<Task<T>> fetchFunc, DateTimeOffset? expirationDate = null, [CallerMemberName] string caller = null) where T : ICacheable
        {
            // caller is filled in by the compiler when omitted, e.g. a call from GetWeather with
            // key 42 uses "GetWeather/42".
            var cacheKey = $"{caller}/{key}";
            return cache.GetOrFetchObject(cacheKey, async () =>
            {
                var result = await fetchFunc();
                if (result == null) return result;

                result.Cached = false;
                return result;
            }, expirationDate);
        }

        public static IObservable<T> GetOrFetchObjectKeyedData<T, TKey>(this IBlobCache cache, TKey key, Func<Task<T>> fetchFunc, DateTimeOffset? expirationDate = null, [CallerMemberName] string caller = null)
        {
            var cacheKey = $"{caller}/{key}";
            return cache.GetOrFetchObject(cacheKey, fetchFunc, expirationDate);
        }

        /// <summary>
        /// Expiry at the site's midnight the given number of days from today, so cached data
        /// turns over on site day boundaries.
        /// </summary>
        public static DateTimeOffset ToCacheExpirationDateInDays(this int days, TimeSpan siteTimeZoneOffset)
        {
            // With days = 1 and offset +02:00, UTC 23:30 is 01:30 the next local day, so expiry
            // lands at the following local midnight, 22.5 hours later.
            return DateTimeOffset.UtcNow.ToOffset(siteTimeZoneOffset).BeginningOfDay().AddDays(days);
        }
    }
}
