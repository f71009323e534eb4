/*
 * Holds the signed-in user's selected site, weather location and tile layout, and keeps each one
 * in memory and in the preference store. Site, location and user ID are looked up in memory first,
 * then in stored preferences, and the site is fetched from the site API only when neither has it.
 * A location is built from the current site's phenomena stream groups, so a site must be set
 * before any location lookup. Two semaphores keep concurrent ensure calls from filling in the same
 * state twice, and a third stops overlapping login notifications. Changing Site or WeatherLocation
 * clears the values derived from them.
 */
using CybeTra.Core.Common;
using CybeTra.Core.Common.Results;
using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Models.API.RequestData;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.API.ResponseData.GeneralInfo;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.Locations;
using CybeTra.Core.Models.Results;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Managers;

public class UserDataManager : BaseManager, IUserDataManager
{
    /// <summary>
    /// The REST clients are created on first use, so AuthenticatedHttpClient from the base manager
    /// is not read until a site, metadata or event call is made.
    /// </summary>
    private readonly Lazy<ISiteService> siteService;
    private readonly Lazy<IGeneralInfoService> generalInfoService;
    private readonly Lazy<IUserEventService> userEventService;

    private readonly IDiagnosticsService diagnosticsService;
    private readonly IPreferenceService preferenceService;
    private readonly ISessionManager sessionManager;
    private readonly ITimeZoneService timeZoneService;
    private readonly ITranslateService translateService;
    private readonly ICacheService cacheService;
    private readonly IAppConfigService appConfigService;

    /// <summary>
    /// Cleared whenever Site changes; SiteTimeZoneOffset recomputes and overwrites it on every
    /// read.
    /// </summary>
    private TimeSpan? currentSiteTimeZoneOffset;
    private readonly SemaphoreSlim ensureBlockPhenomenaStreamGroupAvailableSemaphore = new (1);
    private readonly SemaphoreSlim ensureSiteTimeZoneAvailableSemaphore = new (1);
    private readonly SemaphoreSlim notifyUserLoggedInSemaphore = new (1);
    /// <summary>
    /// Backing field; assign through WeatherLocation so the cached stream group ID is reset.
    /// </summary>
    private WeatherLocation weatherLocation;
    private Site site;
    private string userId;
    /// <summary>
    /// Derived from WeatherLocation on demand and reset to null by its setter.
    /// </summary>
    private string weatherStationPhenomenaStreamGroupId;

    /// <summary>
    /// Maps each tile type name to its default position on the growing conditions page, 0 to 20 for
    /// 21 tiles. It is also the starting value of GrowingConditionsTilesConfigDict and fills in
    /// tiles that a saved layout leaves out.
    /// </summary>
    public static readonly IDictionary<string, int> DefaultGrowingConditionsTilesConfigDict = new Dictionary<string, int>
    {
        { TileType.AirTemperature.ToString(), 0 },
        { TileType.RelativeHumidity.ToString(), 1 },
        { TileType.Wind.ToString(), 2 },
        { TileType.VapourPressureDeficit.ToString(), 3 },
        { TileType.DeltaT.ToString(), 4 },
        { TileType.RainPast24H.ToString(), 5 },
        { TileType.RainNext24H.ToString(), 6 },
        { TileType.RainDailyTomorrow.ToString(), 7 },
        { TileType.EtPast24H.ToString(), 8 },
        { TileType.EtNext24H.ToString(), 9 },
        { TileType.LeafWetness.ToString(), 10 },
        { TileType.SoilMoisture.ToString(), 11 },
        { TileType.EtDailyToday.ToString(), 12 },
        { TileType.EtDailyTomorrow.ToString(), 13 },
        { TileType.WaterBalancePast24H.ToString(), 14 },
        { TileType.WaterBalanceNext24H.ToString(), 15 },
        { TileType.WaterBalanceDailyTomorrow.ToString(), 16 },
        { TileType.SoilTemperature.ToString(), 17 },
        { TileType.BarometricPressure.ToString(), 18 },
        { TileType.WindDirection.ToString(), 19 },
        { TileType.EtoPast24H.ToString(), 20 }
    };

    /// <summary>
    /// Passed as the default to GetString and compared with the result to tell whether a location
    /// ID has been stored.
    /// </summary>
    private static readonly string InvalidEntityIdString = string.Empty.ToString();

    /// <summary>
    /// Starts out as the shared default instance and is replaced only by a layout read from, or
    /// written to, the preference store.
    /// </summary>
    public IDictionary<string, int> GrowingConditionsTilesConfigDict { get; private set; } = DefaultGrowingConditionsTilesConfigDict;

    public UserDataManager(
        IGlobalApiAuthenticatedHttpClientService globalApiAuthenticatedHttpClientService,
        IDiagnosticsService diagnosticsService,
        IPreferenceService preferenceService,
        ITimeZoneService timeZoneService,
        ITranslateService translateService,
        ISessionManager sessionManager,
        ICacheService cacheService,
        IInternalRestService internalRestService,
        IAppConfigService appConfigService)
    : base(globalApiAuthenticatedHttpClientService)
    {
        this.diagnosticsService = diagnosticsService;
        this.preferenceService = preferenceService;
        this.timeZoneService = timeZoneService;
        this.translateService = translateService;
        this.sessionManager = sessionManager;
        this.cacheService = cacheService;
        this.appConfigService = appConfigService;

        siteService = new Lazy<ISiteService>(() =>
        {
            return internalRestService.For<ISiteService>(AuthenticatedHttpClient);
        });

        generalInfoService = new Lazy<IGeneralInfoService>(() =>
        {
            return internalRestService.For<IGeneralInfoService>(AuthenticatedHttpClient);
        });

        userEventService = new Lazy<IUserEventService>(() =>
        {
            return internalRestService.For<IUserEventService>(AuthenticatedHttpClient);
        });
    }

    public WeatherLocation WeatherLocation
    {
        get
        {
            return weatherLocation;
        }
        set
        {
            // Uses object.Equals, so assigning the same instance, or one that its type's Equals
            // treats as equal, keeps the cached stream group ID.
            if (Equals(weatherLocation, value))
            {
                return;
            }

            weatherLocation = value;
            weatherStationPhenomenaStreamGroupId = null;
        }
    }

    public string WeatherStationPhenomenaStreamGroupId
    {
        get
        {
            if (WeatherLocation?.PhenomenaStreamGroups == null)
            {
                return null;
            }

            // A null or blank ID is recomputed on each read, so a location with an empty group
            // list returns null every time rather than caching it.
            if (string.IsNullOrWhiteSpace(weatherStationPhenomenaStreamGroupId))
            {
                // Prefers the first group flagged as a weather station and falls back to the first
                // group of any kind. For example, groups [A, B(station)] give B's ID, and [A, C]
                // give A's.
                weatherStationPhenomenaStreamGroupId =
                    WeatherLocation.PhenomenaStreamGroups.FirstOrDefault(phenomenaStreamGroup => phenomenaStreamGroup.IsWeatherStation)?.Id ?? WeatherLocation.PhenomenaStreamGroups.FirstOrDefault()?.Id;
            }

            return weatherStationPhenomenaStreamGroupId;
        }
    }

    public Site Site
    {
        get
        {
            return site;
        }
        set
        {
            if (Equals(site, value))
            {
                return;
            }

            site = value;
            currentSiteTimeZoneOffset = null;
        }
    }

    public string SiteTimeZoneId
    {
        get
        {
            // Falls back to this fixed time zone when no location is set or the location has no
            // time zone.
            return WeatherLocation?.TimeZone ?? "Australia/Adelaide";
        }
    }

    public TimeSpan SiteTimeZoneOffset
    {
        get
        {
            // Only a blank TimeZone on the location reaches this branch, because the getter above
            // never returns null.
            if (string.IsNullOrWhiteSpace(SiteTimeZoneId))
            {
                return default;
            }

            // Get the current time of the site
            var currentSiteTime = timeZoneService.ConvertUtcToSiteTime(DateTime.UtcNow, SiteTimeZoneId);

            if (!currentSiteTime.HasValue)
            {
                return default;
            }

            // Get the time zone offset of the site
            currentSiteTimeZoneOffset = timeZoneService.RetrieveSiteTimeOffset(currentSiteTime, SiteTimeZoneId);

            if (!currentSiteTimeZoneOffset.HasValue)
            {
                return default;
            }

            return currentSiteTimeZoneOffset.Value;
        }
    }

    public async Task<bool> EnsureLocationAvailable()
    {
        try
        {
            await ensureBlockPhenomenaStreamGroupAvailableSemaphore.WaitAsync();

            // A location is derived from the site's stream groups, so nothing can be resolved
            // until a site exists.
            if (Site == null)
            {
                diagnosticsService.TrackEvent("NoSiteSelected", new Dictionary<string, string> { { "Message", "Site has not yet been selected" } });
                return false;
            }

            // Tries the in-memory location, then the stored one, then builds one from the site.
            // The short-circuit stops at the first source that succeeds.
            if (WeatherLocation == null && !await TryRetrievingCachedLocationDetails() && !await UpdateLocationDetails())
            {
                return false;
            }

            // Returns true only when at least one stream group has a non-blank ID that later
            // readings can be requested with.
            return WeatherLocation?.PhenomenaStreamGroups?.Any(psg => !string.IsNullOrWhiteSpace(psg.Id)) ?? false;
        }
        catch (Exception ex)
        {
            diagnosticsService.TrackError(ex);
        }
        finally
        {
            ensureBlockPhenomenaStreamGroupAvailableSemaphore.Release();
        }

        return false;
    }

    public async Task<bool> EnsureSiteDetailsAvailable()
    {
        try
        {
            await ensureSiteTimeZoneAvailableSemaphore.WaitAsync();

            if (Site != null)
            {
                return true;
            }

            if (await TryRetrievingCachedSiteDetails())
            {
                return true;
            }

            // Reached only when neither memory nor the preference store holds a site.
            var sites = await FetchSites();

            if (sites == null || !sites.Any())
            {
                diagnosticsService.TrackEvent("UserHasNoSites", new Dictionary<string, string> { { "Message", "User has no sites" } });
                return false;
            }

            // With no site chosen before, the first site by name is picked. For example, sites
            // "North" and "East" select "East".
            var firstSelectedSite = sites.OrderBy(s => s.Name).FirstOrDefault();

            await UpdateSiteDetails(firstSelectedSite);

            return Site != null;
        }
        catch (Exception ex)
        {
            diagnosticsService.TrackError(ex);
        }
        finally
        {
            ensureSiteTimeZoneAvailableSemaphore.Release();
        }

        return false;
    }

    public async Task ForceRefreshSites()
    {
        var sites = await FetchSites();

        if (sites == null || !sites.Any())
        {
            return;
        }

        Site firstSelectedSite = null;

        // Keeps the current selection when its ID is still among the fetched sites, and marks that
        // fresh copy as selected.
        foreach (var freshSite in sites.OrderBy(s => s.Name))
        {
            if (freshSite.Id == Site?.Id)
            {
                freshSite.IsSelected = true;
                firstSelectedSite = freshSite;
            }
        }

        if (firstSelectedSite == null)
        {
            // Falls back to the first site by name when the current site is gone or none was set.
            firstSelectedSite = sites.OrderBy(s => s.Name).FirstOrDefault();
        }

        await UpdateSiteDetails(firstSelectedSite);

        // Rebuilds the location from the fresh site's stream groups. Exceptions from that step
        // reach this method's caller.
        await ForceRefreshLocations();
    }

    public async Task<bool> EnsureTilesConfigAvailable()
    {
        // The key carries the cache version, so a layout saved under another version is not found
        // here and the current layout is kept.
        var growingConditionTsilesConfig = cacheService.CreateVersionedCacheKey("GrowingConditionsTilesConfig");
        var preferenceGrowingConditionsTilesConfigDict = await preferenceService.Get<Dictionary<string, int>>(growingConditionTsilesConfig);

        if (preferenceGrowingConditionsTilesConfigDict != null)
        {
            GrowingConditionsTilesConfigDict = preferenceGrowingConditionsTilesConfigDict;
        }

        // Only non-null dictionaries are ever assigned to the property in this class, so this
        // returns true.
        return GrowingConditionsTilesConfigDict != null;
    }

    public void Invalidate()
    {
        // Clears through the property setters, so the derived stream group ID and time zone offset
        // are cleared as well. Stored preferences stay; InvalidateCachedData clears those.
        Site = null;
        WeatherLocation = null;
        currentSiteTimeZoneOffset = null;
        userId = null;
    }

    public void InvalidateCachedData()
    {
        // Clears the persisted site and location and their ID entries, so the next ensure call
        // fetches them again.
        preferenceService.Invalidate(nameof(Site));
        preferenceService.Remove("SiteId");
        preferenceService.Invalidate(nameof(WeatherLocation));
        preferenceService.Remove("WeatherLocationId");
    }

    public async Task<string> RetrieveUserId()
    {
        // A blank cached ID counts as missing, so secure storage is read again until a non-blank
        // value is found.
        if (!string.IsNullOrWhiteSpace(userId))
        {
            return userId;
        }

        var userIdResult = await preferenceService.GetSecureString("UserId");

        return userId = userIdResult;
    }

    public async Task<SwitchSiteResult> SwitchSite(Site site)
    {
        var previouslySelectedSite = Site;
        var res = new SwitchSiteResult(SwitchSiteStatus.Success);
        // The new site is stored before its location is checked, so the previous site and location
        // are kept for rolling back.
        await UpdateSiteDetails(site);

        var existingLocation = WeatherLocation;
        // Clearing the location in memory and in storage makes EnsureLocationAvailable build it
        // from the new site instead of reusing the old site's location.
        WeatherLocation = null;

        await preferenceService.Invalidate(nameof(WeatherLocation));
        await preferenceService.Remove("WeatherLocationId");

        if (!await EnsureLocationAvailable())
        {
            // Restores the previous site and location when the new site yields no usable stream
            // group. If no location existed before, restoring it does nothing.
            await UpdateSiteDetails(previouslySelectedSite);
            await UpdateSelectedLocation(existingLocation);

            return new SwitchSiteResult(SwitchSiteStatus.NoNodesAssociation);
        }

        return res;
    }

    public async Task<bool> UpdateGrowingConditionsTilesConfig(ICollection<ITileConfiguration> phenomenaStreamTileConfigurations)
    {
        //Here we are positioning ordering how tiles are configured on the GC page
        if (phenomenaStreamTileConfigurations?.Any() != true)
        {
            return false;
        }

        var updatedGrowingConditionsTilesConfig = new Dictionary<string, int>();

        // Tiles take positions in collection order. If two tiles share a key, the later index
        // replaces the earlier one.
        for (var i = 0; i < phenomenaStreamTileConfigurations.Count; i++)
        {
            var tileConfiguration = phenomenaStreamTileConfigurations.ElementAt(i);
            updatedGrowingConditionsTilesConfig[tileConfiguration.ToUniqueTileConfigKey()] = i;
        }

        // Default tiles that the caller left out are appended after the configured ones. For
        // example, two configured tiles Wind and DeltaT get 0 and 1, then AirTemperature gets 2,
        // RelativeHumidity 3, and so on.
        var position = updatedGrowingConditionsTilesConfig.Count;

        foreach (var entry in DefaultGrowingConditionsTilesConfigDict)
        {
            if (!updatedGrowingConditionsTilesConfig.ContainsKey(entry.Key))
            {
                updatedGrowingConditionsTilesConfig.Add(entry.Key, position);
                position++;
            }
        }

        var key = cacheService.CreateVersionedCacheKey("GrowingConditionsTilesConfig");

        // The in-memory layout changes only if the save succeeds, yet the method still returns
        // true for any non-empty input.
        if (await preferenceService.Set(key, updatedGrowingConditionsTilesConfig))
        {
            GrowingConditionsTilesConfigDict = updatedGrowingConditionsTilesConfig;
        }

        return true;
    }

    public async Task NotifyUserLoggedIn()
    {
        // A zero timeout means a call made while another notification is running returns at once
        // and sends nothing.
        if (!await notifyUserLoggedInSemaphore.WaitAsync(0))
        {
            // Exit if unable to acquire semaphore without waiting - there must be another login event in process
            return;
        }

        try
        {
            var userId = await RetrieveUserId();
            var siteId = string.Empty;

            // This may fetch sites from the API. If no site can be found, the event is sent with
            // siteId left as string.Empty.
            if (await EnsureSiteDetailsAvailable())
            {
                siteId = Site.Id;
            }

            var notifyUserEventData = new NotifyUserEventData
            {
                UserId = userId,
                Source = EventCreator.RalveVioMobile.ToString(),
                PlaceId = siteId,
                EventType = EventType.UserLoggedIn.ToString()
            };

            await userEventService.Value.NotifyUserEvent(notifyUserEventData);
        }
        catch (Exception ex)
        {
            diagnosticsService.TrackError(ex);
        }
        finally
        {
            notifyUserLoggedInSemaphore.Release();
        }
    }

    public async Task<UpdateSelectedLocationResult> UpdateSelectedLocation(WeatherLocation selectedWeatherLocation)
    {
        var failureResult = new UpdateSelectedLocationResult(false, Array.Empty<string>());

        if (selectedWeatherLocation == null)
        {
            return failureResult;
        }

        // Locations without stream groups are rejected with a translated message, because readings
        // are requested by stream group.
        if (selectedWeatherLocation.PhenomenaStreamGroups?.Any() != true)
        {
            diagnosticsService.TrackEvent("NoPhenomenaStreamGroupsAvailable", new Dictionary<string, string> { { "Message", "No phenomena groups associated with a location" }, { "Data", selectedWeatherLocation.ToSafeJson(diagnosticsService) } });

            return new UpdateSelectedLocationResult(false, new[] { translateService.GetTranslatedString("LocationHasNoUpdatePhenomenaStreamGroup") });
        }

        try
        {
            // The location is set in memory before it is saved. If a save throws, the new location
            // stays in memory while the failure result is returned.
            WeatherLocation = selectedWeatherLocation;
            await preferenceService.Set(nameof(WeatherLocation), selectedWeatherLocation);
            await preferenceService.SetString("WeatherLocationId", selectedWeatherLocation.Id);

            return new UpdateSelectedLocationResult(true, Array.Empty<string>());
        }
        catch (Exception ex)
        {
            diagnosticsService.TrackError(ex);
        }

        return failureResult;
    }

    private async Task<bool> TryRetrievingCachedLocationDetails()
    {
        // This overwrites the in-memory location, possibly with null when nothing is stored.
        WeatherLocation = await preferenceService.Get<WeatherLocation>(nameof(WeatherLocation));
        var hasLocation = WeatherLocation != null;

        if (hasLocation)
        {
            return true;
        }

        // When only a location ID was stored, the stored site is reloaded, replacing the in-memory
        // site, and the location is rebuilt from it.
        if (await preferenceService.GetString("WeatherLocationId", InvalidEntityIdString) != InvalidEntityIdString)
        {
            hasLocation = await TryRetrievingCachedSiteDetails();
        }

        return hasLocation && await UpdateLocationDetails();
    }

    private async Task<bool> TryRetrievingCachedSiteDetails()
    {
        Site = await preferenceService.Get<Site>(nameof(Site));

        return Site != null;
    }

    private async Task<bool> UpdateLocationDetails()
    {
        try
        {
            // Get current weather location
            if (Site?.PhenomenaStreamGroups?.Any() != true)
            {
                diagnosticsService.TrackEvent("BlockOrFieldNotFound", new Dictionary<string, string> { { "Message", "Unable to find a field" }, { "Data", Site.ToSafeJson() } });
                return false;
            }

            // Builds the location from the current site, passing the existing location to
            // ToWeatherLocation.
            var currentWeatherLocation = this.site.ToWeatherLocation(WeatherLocation, diagnosticsService);

            if (currentWeatherLocation == null)
            {
                return false;
            }

            // Retrieve the display readings hourly property to determine the phenomena timestamp type
            var siteIds = await FetchAppMetaData();

            // Set the Site.DisplayReadingsHourly based on whether the site ID matches any in SiteIds
            SetSiteDisplayReadingsHourly(siteIds, currentWeatherLocation);

            // Update Weather Location
            await preferenceService.Set(nameof(WeatherLocation), currentWeatherLocation);
            // The location is saved before it is assigned in memory, so a failed save leaves the
            // earlier location in place and returns false through the catch.
            await preferenceService.SetString("WeatherLocationId", currentWeatherLocation.Id);

            // Update current weather location (to be used when configuring tile values)
            WeatherLocation = currentWeatherLocation;

            return true;
        }
        catch (Exception ex)
        {
            diagnosticsService.TrackError(ex);
            return false;
        }
    }

    /// <summary>
    /// Works like UpdateLocationDetails but uses ToCurrentWeatherLocation and has no catch, so
    /// errors reach ForceRefreshSites' caller.
    /// </summary>
    private async Task<bool> ForceRefreshLocations()
    {
        if (Site?.PhenomenaStreamGroups?.Any() != true)
        {
            diagnosticsService.TrackEvent("BlockOrFieldNotFound", new Dictionary<string, string> { { "Message", "Unable to find a field" }, { "Data", Site.ToSafeJson() } });
            return false;
        }

        var currentWeatherLocation = Site.ToCurrentWeatherLocation(WeatherLocation, diagnosticsService);

        if (currentWeatherLocation == null)
        {
            return false;
        }

        // Retrieve the display readings hourly property to determine the phenomena timestamp type
        var siteIds = await FetchAppMetaData();

        // Set the Site.DisplayReadingsHourly based on whether the site ID matches any in SiteIds
        SetSiteDisplayReadingsHourly(siteIds, currentWeatherLocation);

        // Update Weather Location
        await preferenceService.Set(nameof(WeatherLocation), currentWeatherLocation);
        await preferenceService.SetString("WeatherLocationId", currentWeatherLocation.Id);

        // Update current weather location (to be used when configuring tile values)
        WeatherLocation = currentWeatherLocation;

        return true;
    }

    public async Task<bool> UpdateSiteDetails(Site siteToUpdate)
    {
        if (siteToUpdate == null)
        {
            diagnosticsService.TrackEvent("SiteNotFound", new Dictionary<string, string> { { "Message", "Site not available" } });
            return false;
        }

        // When the site lists locations, its stream groups are rebuilt from them. Otherwise the
        // groups it already carries are kept.
        if (siteToUpdate.Locations?.Any() ?? false)
        {
            siteToUpdate.PhenomenaStreamGroups = siteToUpdate.GetPsgsFromLocations(siteToUpdate.Locations);
        }

        // Update Site
        await preferenceService.Set(nameof(Site), siteToUpdate);
        await preferenceService.SetString("SiteId", siteToUpdate.Id);
        Site = siteToUpdate;

        return true;
    }

    private async Task<List<Site>> FetchSites()
    {
        var organisations = await siteService.Value.RetrieveSites();

        var sites = new List<Site>();
        // Flattens the sites of every organisation into one list, keeping the order returned by
        // the API.
        foreach (var o in organisations)
        {
            sites.AddRange(o.Sites);
        }

        return sites;
    }

    private async Task<List<string>> FetchAppMetaData()
    {
        var appMetaData = await generalInfoService.Value.RetrieveAppMetaData();

        if (appMetaData == null || appMetaData.DisplayReadingsHourly == null)
        {
            return new List<string>();
        }

        // Picks the site ID list for the running environment. A null config or any other
        // environment name gives an empty list, so hourly display ends up off.
        return appConfigService?.EnvironmentName switch
        {
            "DEV" => appMetaData.DisplayReadingsHourly.Dev,
            "UAT" => appMetaData.DisplayReadingsHourly.Uat,
            "PROD" => appMetaData.DisplayReadingsHourly.Prod,
            _ => new List<string>()
        };
    }

    /// <summary>
    /// Sets the flag on the current Site, not on the location. For example, siteIds ["a", "b"] with
    /// WeatherLocationId "b" give true, and a null list or location leaves the flag unchanged.
    /// </summary>
    private void SetSiteDisplayReadingsHourly(List<string> siteIds, WeatherLocation weatherLocation)
    {
        if (weatherLocation != null && siteIds != null)
        {
            Site.DisplayReadingsHourly = siteIds.Contains(weatherLocation.WeatherLocationId);
        }
    }
}
