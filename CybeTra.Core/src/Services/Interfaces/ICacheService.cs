/*
 * Exposes two Akavache IBlobCache stores, LocalMachineCache and UserAccountCache, and builds
 * versioned keys from base keys.
 */
using Akavache;

namespace CybeTra.Core.Services.Interfaces
{
    public interface ICacheService
    {
        IBlobCache LocalMachineCache { get; }

        IBlobCache UserAccountCache { get; }

        string CreateVersionedCacheKey(string baseCacheKey);
    }
}
