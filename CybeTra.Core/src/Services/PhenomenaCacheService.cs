/*
 * Caches one PhenomenaDictionary in Akavache's in-memory blob cache under a fixed key.
 */
using Akavache;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace CybeTra.Core.Services
{
    public class PhenomenaCacheService : IPhenomenaCacheService
    {
        private const string PhenomenaDictionaryCacheKey = "PhenomenaDictionaryCacheKey";
        private const int ExpirationTimeInHours = 1;

        public async Task<PhenomenaDictionary> GetOrFetchAsync(Func<Task<PhenomenaDictionary>> fetchFunc)
        {
            // Returns the cached dictionary if present and unexpired; otherwise runs fetchFunc and
            // stores its result to expire one hour after this call.
            var observable = BlobCache.InMemory.GetOrFetchObject(
                PhenomenaDictionaryCacheKey,
                fetchFunc,
                DateTimeOffset.UtcNow.AddHours(ExpirationTimeInHours)
            );

            return await observable;
        }
    }
}
