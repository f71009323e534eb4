/*
 * LINQ helpers that accept a null source: element-count checks, a dictionary build that keeps
 * going on repeated keys, and a filter to active farm entities. Three of the four treat null as
 * empty; ActiveEntities returns null for a null source.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Models.API.ResponseData.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class CollectionExtensions
    {
        public static bool HasMultipleElements<T>(this IEnumerable<T> source)
        {
            // Skip(1).Any() stops at the second element, so a long or lazy sequence is not fully
            // enumerated; one item gives false, two give true.
            return source?.Skip(1).Any() ?? false;
        }

        /// <summary>
        /// A null collection counts as empty.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> source)
        {
            return source is null || !source.Any();
        }

        /// <summary>
        /// Keys may repeat: the first item with a key is kept and each repeat is reported.
        /// </summary>
        public static Dictionary<TKey, TSource> ToSafeDictionary<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IDiagnosticsService diagnosticsService = null)
        {
            var dictionary = new Dictionary<TKey, TSource>();

            foreach (var item in source ?? Enumerable.Empty<TSource>())
            {
                var key = keySelector(item);
                // TryAdd leaves the first item in place; a null key still throws
                // ArgumentNullException here.
                if (!dictionary.TryAdd(key, item))
                {
                    diagnosticsService?.TrackEvent("DuplicateDictionaryKey", new Dictionary<string, string> { { "Key", key?.ToString() } });
                }
            }

            return dictionary;
        }

        public static IEnumerable<T> ActiveEntities<T>(this IEnumerable<T> entities) where T : IFarmApiEntityWithStatus
        {
            // A null entity inside the sequence is filtered out rather than throwing.
            return entities?.Where(entity => entity?.Status == FarmEntityStatus.Active);
        }
    }
}
