/*
 * Retrieves sites through the local machine cache, using a key the cache service versions from the
 * method name. When a fetch is needed, a Refit client created on first use calls the sites
 * endpoint, which returns organisations. Every organisation's sites are then flattened into a
 * single SitesModel.
 */
using System;
using System.Collections.Generic;
using CybeTra.Core.Services.Interfaces;
using CybeTra.Core.Managers.Interfaces;
using System.Threading.Tasks;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Models.API.ResponseData.Organisation;
using System.Reactive.Linq;
using CybeTra.Core.Extensions;
using Refit;

namespace CybeTra.Core.Managers
{
    public class SiteManager : BaseManager, ISiteManager
    {
        private readonly Lazy<ISiteService> siteService;
        private readonly ICacheService cacheService;

        public SiteManager(
            IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
            ICacheService cacheService)
            : base(globalApiAuthenticatedHttpClientService)
        {
            // The Lazy wrapper builds the client on the first fetch and then reuses it; it uses
            // Refit's default settings, not the Newtonsoft serializer set up in the streams
            // manager.
            siteService = new Lazy<ISiteService>(() => RestService.For<ISiteService>(AuthenticatedHttpClient));
            this.cacheService = cacheService;
        }

        public IObservable<SitesModel> RetrieveSites()
        {
            // Create versioned cache key
            var versionedCacheKey = cacheService.CreateVersionedCacheKey(nameof(RetrieveSites));

            // The cache receives the key, the fetch delegate and the caller name used for its own
            // bookkeeping.
            return cacheService.LocalMachineCache.GetAndFetchLatestKeyedData<SitesModel, string>(
                versionedCacheKey,
                async () => await FetchSites(),
                caller: nameof(RetrieveSites));
        }

        private async Task<SitesModel> FetchSites()
        {
            var organisations = await siteService.Value.RetrieveSites();
            var sites = new List<Site>();

            // Order is kept: organisations in response order and each one's sites in turn. For
            // example, an organisation with 2 sites followed by one with 1 site gives 3 sites.
            foreach (var organisation in organisations)
            {
                sites.AddRange(organisation.Sites);
            }

            var sitesModel = new SitesModel();
            sitesModel.Sites = sites;

            return sitesModel;
        }
    }
}
