/*
 * Exposes the current site, weather location, tile layout and site time zone. Ensure methods
 * return bool, and other methods switch the site, update the location, tiles or site details, or
 * drop cached state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.Locations;
using CybeTra.Core.Models.Results;

namespace CybeTra.Core.Managers.Interfaces
{
    public interface IUserDataManager
    {
        IDictionary<string, int> GrowingConditionsTilesConfigDict { get; }
        WeatherLocation WeatherLocation { get; }
        string WeatherStationPhenomenaStreamGroupId { get; }
        Site Site { get; }
        string SiteTimeZoneId { get; }
        System.TimeSpan SiteTimeZoneOffset { get; }

        Task<bool> EnsureLocationAvailable();
        Task<bool> EnsureSiteDetailsAvailable();
        Task<bool> EnsureTilesConfigAvailable();

        void Invalidate();
        void InvalidateCachedData();

        Task<string> RetrieveUserId();

        /// <summary>
        /// Returns a SwitchSiteResult rather than a bool, so callers can inspect more than success.
        /// </summary>
        Task<SwitchSiteResult> SwitchSite(Site site);

        Task<bool> UpdateGrowingConditionsTilesConfig(ICollection<ITileConfiguration> phenomenaStreamTileConfigurations);

        Task<UpdateSelectedLocationResult> UpdateSelectedLocation(WeatherLocation weatherLocation);

        Task NotifyUserLoggedIn();

        Task<bool> UpdateSiteDetails(Site siteToUpdate);

        Task ForceRefreshSites();
    }
}
