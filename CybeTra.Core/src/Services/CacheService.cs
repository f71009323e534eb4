/*
 * Exposes Akavache's local-machine and user-account blob caches and builds cache keys tagged with
 * the app version, so entries written by one version are not found under another version's keys.
 */
using Akavache;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class CacheService: ICacheService
    {
        #region Private properties

        private readonly IVersionService versionService;

        #endregion
        #region Constructors

        public CacheService(IVersionService versionService)
        {
            this.versionService = versionService;
        }

        #endregion
        #region Public properties

        public IBlobCache LocalMachineCache => BlobCache.LocalMachine;

        public IBlobCache UserAccountCache => BlobCache.UserAccount;

        #endregion
        #region Public methods

        public string CreateVersionedCacheKey(string baseCacheKey)
        {
            // For example, base key trips and version 2.1 give trips-2.1.
            return baseCacheKey + "-" + versionService.CurrentVersion;
        }

        #endregion
    }
}
