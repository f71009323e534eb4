/*
 * Exception that exposes the cache key passed to its constructor through CacheKey.
 */
namespace CybeTra.Core.Exceptions;

public class NoActiveGrowthStageException : Exception
{
    public NoActiveGrowthStageException(string cacheKey)
    {
        CacheKey = cacheKey;
    }

    public string CacheKey { get; }
}
