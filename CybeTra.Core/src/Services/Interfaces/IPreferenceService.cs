/*
 * Reads and writes preferences by string key, through typed helpers and a generic Get/Set pair.
 * Reads take a default value, writes report success as a bool, and secure strings are kept in
 * their own set of methods.
 */
using System;
using System.Threading.Tasks;

namespace CybeTra.Core.Services.Interfaces
{
    public interface IPreferenceService
    {
        Task<T> Get<T>(string key);

        /// <summary>
        /// Only the boolean pair takes utilizeUserIdInKey, which defaults to true.
        /// </summary>
        Task<bool> GetBoolean(string key, bool defaultValue, bool utilizeUserIdInKey = true);

        Task<DateTime> GetDate(string key, DateTime defaultValue);

        Task<int> GetInt(string key, int defaultValue);

        /// <summary>
        /// Secure strings have no default value, and RemoveSecureString returns nothing, unlike
        /// Remove, which reports a bool.
        /// </summary>
        Task<string> GetSecureString(string key);

        Task<string> GetString(string key, string defaultValue);

        Task<bool> Invalidate(string key);

        Task<bool> Remove(string key);

        void RemoveSecureString(string key);

        Task<bool> Set<T>(string key, T value);

        Task<bool> SetBoolean(string key, bool value, bool utilizeUserIdInKey = true);

        Task<bool> SetDate(string key, DateTime value);

        Task<bool> SetInt(string key, int value);

        Task<bool> SetSecureString(string key, string value);

        Task<bool> SetString(string key, string value);
    }
}
