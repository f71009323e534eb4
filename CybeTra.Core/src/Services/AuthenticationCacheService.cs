/*
 * Holds the session's tokens: the access token only in memory, and the refresh token and user id
 * in secure preferences under the keys RefreshToken and UserId, which every reader and writer here
 * must spell alike. CacheTokens stores all three after sign-in, RefreshToken trades the stored
 * refresh token for a new access token through IRefreshTokenService, and InvalidateCachedData
 * wipes them. The persist and retrieve helpers log errors through the diagnostics service instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using CybeTra.Core.Models.API.ResponseData;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public class AuthenticationCacheService: IAuthenticationCacheService
    {
        #region Private properties

        private readonly IDiagnosticsService diagnosticsService;
        private readonly IPreferenceService preferenceService;
        private readonly IRefreshTokenService refreshTokenService;

        #endregion
        #region Private fields

        /// <summary>
        /// One permit, so only one refresh request is in flight at a time.
        /// </summary>
        private readonly SemaphoreSlim refreshTokenSemaphoreSlim = new SemaphoreSlim(1);

        #endregion
        #region Constructors

        public AuthenticationCacheService(
            IRefreshTokenService refreshTokenService,
            IDiagnosticsService diagnosticsService,
            IPreferenceService preferenceService)
        {
            this.diagnosticsService = diagnosticsService;
            this.refreshTokenService = refreshTokenService;
            this.preferenceService = preferenceService;
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Empty after a restart until RefreshToken or CacheTokens sets it.
        /// </summary>
        public string AccessToken { get; private set; }

        #endregion
        #region Public methods

        public async Task<bool> CacheTokens(string accessToken, string refreshToken, string userId)
        {
            try
            {
                // Set first, so the access token is in place even when a blank userId makes the
                // method return false.
                AccessToken = accessToken;
                await PersistRefreshToken(refreshToken);
                if (string.IsNullOrWhiteSpace(userId))
                {
                    return false;
                }
                await PersistUserId(userId);
                // True only says userId was non-blank, because both persist helpers swallow their
                // own failures.
                return true;
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }
            return false;
        }

        public void InvalidateAccessToken()
        {
            AccessToken = null;
        }

        public bool InvalidateCachedData()
        {
            InvalidateAccessToken();
            // Once these are removed, RefreshToken returns false at once and UserSignedIn reports
            // false.
            preferenceService.RemoveSecureString("RefreshToken");
            preferenceService.RemoveSecureString("UserId");
            preferenceService.Remove("PreviouslyAuthenticated");
            return true;
        }

        public async Task<bool> RefreshToken()
        {
            // A missing or unreadable refresh token (RetrieveRefreshToken gives null on error)
            // ends here with no network call.
            var refreshToken = await RetrieveRefreshToken();
            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                return false;
            }

            try
            {
                await refreshTokenSemaphoreSlim.WaitAsync();
                // Checked again inside the lock: when several callers queue, the first fetches a
                // token and the rest find it set and skip the request.
                if (string.IsNullOrWhiteSpace(AccessToken))
                {
                    var refreshTokenResponseData = await refreshTokenService.RefreshToken(refreshToken);
                    if (!string.IsNullOrWhiteSpace(refreshTokenResponseData?.AccessToken))
                    {
                        AccessToken = refreshTokenResponseData.AccessToken;
                    }
                }
            }
            finally
            {
                refreshTokenSemaphoreSlim.Release();
            }

            // An empty or failed response leaves AccessToken blank, so the result is false; an
            // exception from the refresh service propagates after the release.
            return !string.IsNullOrWhiteSpace(AccessToken);
        }

        public async Task<bool> UserSignedIn()
        {
            // The && chain stops before reading preferences when the in-memory token is missing.
            return !string.IsNullOrWhiteSpace(AccessToken)
                   && !string.IsNullOrWhiteSpace(await preferenceService.GetSecureString("UserId"))
                   && !string.IsNullOrWhiteSpace(await preferenceService.GetSecureString("RefreshToken"));
        }

        #endregion
        #region Protected helpers

        protected async Task PersistRefreshToken(string refreshToken)
        {
            try
            {
                await preferenceService.SetSecureString("RefreshToken", refreshToken);
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }
        }
        protected async Task<string> PersistUserId(string userId)
        {
            try
            {
                await preferenceService.SetSecureString("UserId", userId);
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }
            return default;
        }

        protected async Task<string> RetrieveRefreshToken()
        {
            try
            {
                return await preferenceService.GetSecureString("RefreshToken");
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }
            return default;
        }

        #endregion
    }
}
