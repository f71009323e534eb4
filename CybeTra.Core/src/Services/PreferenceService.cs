/*
 * Persists per-user settings in three stores: typed objects in the Akavache UserAccountCache,
 * bool, DateTime, int and string values in MAUI Preferences, and raw strings in SecureStorage.
 * Cache and Preferences keys are prefixed by RetrieveUserKeyAsync with the id stored in secure
 * storage under "UserId", so one logical key holds a separate value for each signed-in user. The
 * Boolean pair can opt out of the prefix. Every public method catches exceptions, reports them to
 * the diagnostics service, and returns a default, false or an empty string instead of throwing.
 */
using Akavache;
using Microsoft.Maui.Storage;
using System.Reactive.Linq;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services;

public class PreferenceService : IPreferenceService
{
    private readonly ICacheService cacheService;
    private readonly IDiagnosticsService diagnosticsService;

    public PreferenceService(IDiagnosticsService diagnosticsService, ICacheService cacheService)
    {
        this.diagnosticsService = diagnosticsService;
        this.cacheService = cacheService;
    }

    #region Public Methods

    /// <summary>
    /// Reads an object from the user-account cache under the prefixed key. A blank key or any
    /// failure yields default(T), so callers cannot tell a stored default apart from a missing
    /// entry.
    /// </summary>
    public async Task<T> Get<T>(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
            return default;

        try
        {
            var cache = this.cacheService.UserAccountCache;
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            return await cache.GetObject<T>(fullCacheKey);
        }
        catch (Exception ex)
        {
            // A missing key is an expected outcome for a cache read, so only other failures are
            // reported as errors.
            if (ex is not KeyNotFoundException)
                this.diagnosticsService.TrackError(ex);
        }
        return default;
    }

    /// <summary>
    /// With utilizeUserIdInKey false the key is used exactly as given, so the value is not tied to
    /// the stored user id. It must match the flag used in SetBoolean, or the lookup targets a
    /// different key. Unlike Get&lt;T&gt;, a blank key is not rejected here.
    /// </summary>
    public async Task<bool> GetBoolean(string key, bool defaultValue, bool utilizeUserIdInKey = true)
    {
        try
        {
            var fullCacheKey = utilizeUserIdInKey ? await this.RetrieveUserKeyAsync(key) : key;
            // Preferences returns defaultValue when the key is absent, so absence and an error
            // look the same to the caller.
            var result = Preferences.Get(fullCacheKey, defaultValue);
            return result;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return defaultValue;
    }

    public async Task<DateTime> GetDate(string key, DateTime defaultValue)
    {
        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            var result = Preferences.Get(fullCacheKey, defaultValue);
            return result;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return defaultValue;
    }

    public async Task<int> GetInt(string key, int defaultValue)
    {
        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            var result = Preferences.Get(fullCacheKey, defaultValue);
            return result;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return defaultValue;
    }

    /// <summary>
    /// The key is not prefixed with the user id. A missing key gives whatever SecureStorage
    /// returns, but a failure gives string.Empty.
    /// </summary>
    public async Task<string> GetSecureString(string key)
    {
        try
        {
            var result = await SecureStorage.GetAsync(key);
            return result;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return string.Empty;
    }

    public async Task<string> GetString(string key, string defaultValue)
    {
        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            var result = Preferences.Get(fullCacheKey, defaultValue);
            return result;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return defaultValue;
    }

    /// <summary>
    /// Removes the entry from the Akavache cache, so it pairs with Set&lt;T&gt;/Get&lt;T&gt;.
    /// Remove clears the Preferences store instead.
    /// </summary>
    public async Task<bool> Invalidate(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
            return false;

        try
        {
            var cache = this.cacheService.UserAccountCache;
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            await cache.Invalidate(fullCacheKey);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    /// <summary>
    /// Removes a keypair indexed by its key
    /// </summary>
    /// <param name="key">Key to remove</param>
    /// <returns>true if removed, false if failed due to errors</returns>
    public async Task<bool> Remove(string key)
    {
        if (string.IsNullOrWhiteSpace(key))
            return false;

        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            Preferences.Remove(fullCacheKey);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    public void RemoveSecureString(string key)
    {
        try
        {
            //no need to check if the key exists or not
            //this method does NOT throw an exception if the key is not there
            SecureStorage.Remove(key);
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
    }

    /// <summary>
    /// Inserts or overwrites the object in the user-account cache under the prefixed key.
    /// </summary>
    public async Task<bool> Set<T>(string key, T value)
    {
        if (string.IsNullOrWhiteSpace(key))
            return false;

        try
        {
            var cache = this.cacheService.UserAccountCache;
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            await cache.InsertObject(fullCacheKey, value);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    public async Task<bool> SetBoolean(string key, bool value, bool utilizeUserIdInKey = true)
    {
        try
        {
            // Must use the same utilizeUserIdInKey value that the reader uses, or the two calls
            // address different keys.
            var fullCacheKey = utilizeUserIdInKey ? await this.RetrieveUserKeyAsync(key) : key;
            Preferences.Set(fullCacheKey, value);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    public async Task<bool> SetDate(string key, DateTime value)
    {
        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            Preferences.Set(fullCacheKey, value);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    public async Task<bool> SetInt(string key, int value)
    {
        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            Preferences.Set(fullCacheKey, value);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    /// <summary>
    /// Warning: This code saves an object securely using keystore. It's only meant for small strings like
    /// tokens, passwords, etc. Larger amounts, like images and database content cannot and should not be stored
    /// in secure storage on Android as it will fail silently. Use file management to store larger amounts of
    /// data securely in Xamarin forms mobile applications.
    /// Read more: https://learn.microsoft.com/xamarin/essentials/secure-storage
    /// </summary>
    /// <param name="key">Eky</param>
    /// <param name="value">Value</param>
    /// <returns>true if success, false if exception</returns>
    public async Task<bool> SetSecureString(string key, string value)
    {
        try
        {
            // The key is stored as given. Writing "UserId" here changes the prefix that every
            // later prefixed call resolves to.
            await SecureStorage.SetAsync(key, value);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    public async Task<bool> SetString(string key, string value)
    {
        try
        {
            var fullCacheKey = await this.RetrieveUserKeyAsync(key);
            Preferences.Set(fullCacheKey, value);
            return true;
        }
        catch (Exception ex)
        {
            this.diagnosticsService.TrackError(ex);
        }
        return false;
    }

    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Builds "{userId}_{key}". For example, user id "42" and key "Theme" give "42_Theme". Secure
    /// storage is read on every call, so a changed user id takes effect immediately.
    /// </summary>
    private async Task<string> RetrieveUserKeyAsync(string key)
    {
        var userId = await this.GetSecureString("UserId");
        var result = $"{userId}_{key}";
        return result;
    }

    #endregion Private Methods
}
