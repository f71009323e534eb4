/*
 * Signs the user in through an Auth0 client that subclasses supply, reusing a cached or refreshed
 * access token when possible and opening the browser login only when neither works. SignIn runs
 * under a one-permit semaphore, so a queued call returns at once if an earlier one left a token.
 * After a browser login the user id comes from the identity token and is cached with both tokens
 * in IAuthenticationCacheService, which owns all token state. Client options are read from
 * IAppConfigService once, in the constructor, so a later environment switch does not change them.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using CybeTra.Core.Auth0;
using CybeTra.Core.Models.Results;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Services
{
    public abstract class BaseAuthenticationService : IAuthenticationService
    {
        #region Private properties

        private readonly ICustomDeviceService customDeviceService;
        private readonly IAuthenticationCacheService authenticationCacheService;
        private readonly IDiagnosticsService diagnosticsService;
        private readonly IAppConfigService appConfigService;
        
        #endregion
        #region Private fields

        private readonly SemaphoreSlim signInSemaphoreSlim = new SemaphoreSlim(1);
        /// <summary>
        /// Reset at the start of every SignIn, including calls that then wait on the semaphore, so
        /// a cancel in the running call also ends calls already queued behind it.
        /// </summary>
        private bool userCanceledSignIn;

        #endregion
        #region Constructors

        protected BaseAuthenticationService(
            IAuthenticationCacheService authenticationCacheService,
            IDiagnosticsService diagnosticsService,
            IAppConfigService appConfigService,
            ICustomDeviceService customDeviceService)
        {
            this.appConfigService = appConfigService;
            this.diagnosticsService = diagnosticsService;
            this.customDeviceService = customDeviceService;
            this.authenticationCacheService = authenticationCacheService;
            // Authority uses Auth0BaseUrl, so the override variable also redirects sign-in. The
            // offline_access scope asks for a refresh token. The redirect URI is the app
            // identifier, then ://, the domain, /ios/, the identifier again, and /callback.
            ClientOptions = new Auth0ClientOptions
            {
                Domain = appConfigService.Auth0Domain,
                Authority = appConfigService.Auth0BaseUrl,
                ClientId = appConfigService.Auth0ClientId,
                Scope = "openid profile offline_access",
                RedirectUri = string.Format("{0}://{1}/ios/{2}/callback", "com.alnenix.ralveviov2",
                    appConfigService.Auth0Domain, "com.alnenix.ralveviov2")
            };
        }

        #endregion
        #region Abstract properties

        protected abstract Auth0Client Client { get; }

        #endregion
        #region Public properties

        public string AccessToken => authenticationCacheService.AccessToken;

        /// <summary>
        /// True only while the browser login in RequestSignIn runs; it is reset in that method's
        /// finally block.
        /// </summary>
        public bool IsAuthenticating { get; private set; }

        protected Auth0ClientOptions ClientOptions { get; }

        #endregion
        #region Public methods

        public async Task<bool> RefreshToken()
        {
            return await authenticationCacheService.RefreshToken();
        }

        public async Task<AuthenticationResult> SignIn(bool tryRefreshingToken = true)
        {
            userCanceledSignIn = false;

            if (!await signInSemaphoreSlim.WaitAsync(-1))
            {
                return new AuthenticationResult(false);
            }

            try
            {
                if (userCanceledSignIn)
                {
                    return new AuthenticationResult(false) { UserCanceled = true };
                }

                // A cached token means no refresh and no browser.
                if (!string.IsNullOrWhiteSpace(AccessToken))
                {
                    return new AuthenticationResult(true);
                }

                var refreshed = false;

                // Passing false goes straight to the browser login even when a refresh token is
                // stored.
                if (tryRefreshingToken)
                {
                    refreshed = await RefreshToken();
                }

                if (!refreshed)
                {
                    var result = await RequestSignIn();
                    // Only a user cancel is singled out; other login errors fall through to the
                    // final check, which reports false unless a token was cached in the meantime.
                    if (result.IsError &&
                        result.Error == BrowserResultType.UserCancel.ToString())
                    {
                        userCanceledSignIn = true;

                        return new AuthenticationResult(false) { UserCanceled = true };
                    }
                }

                // Success follows the cached token, not the login result: an identity token
                // without a user id caches nothing and gives false.
                return new AuthenticationResult(!string.IsNullOrWhiteSpace(AccessToken));
            }
            finally
            {
                signInSemaphoreSlim.Release();
            }
        }

        public async Task<bool> SignOut()
        {
            try
            {
                // If the remote logout throws, the local tokens are kept and false is returned.
                await Client.LogoutAsync();
                return authenticationCacheService.InvalidateCachedData();
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }

            return false;
        }

        public async Task<bool> UserSignedIn()
        {
            return await authenticationCacheService.UserSignedIn();
        }

        #endregion
        #region Private helpers

        private string DecodeIdentityTokenUserId(string token)
        {
            string subject = null;
            try
            {
                var tokenHandler = new JwtSecurityTokenHandler();
                var readToken = tokenHandler.ReadJwtToken(token);
                // Takes the standard sub claim and falls back to the name-identifier claim; an
                // unreadable token is logged and gives null.
                subject = readToken?.Subject;
                if (string.IsNullOrEmpty(subject))
                {
                    subject = readToken?.Claims?.FirstOrDefault(p => p.Type == ClaimTypes.NameIdentifier)?.Value;
                }
            }
            catch (Exception exception)
            {
                diagnosticsService.TrackError(exception);
            }

            return subject;
        }

        private async Task<LoginResult> RequestSignIn()
        {
            // Marshalled to the main thread, where the browser login starts; the inner lambda's
            // LoginResult is what this method returns.
            return await customDeviceService.BeginInvokeOnMainThreadAsync(async () =>
            {
                try
                {
                    // The audience parameter names the API the access token is issued for, which
                    // is the global API base URL or its override.
                    var request = new LoginRequest
                    {
                        FrontChannelExtraParameters = new Parameters(new Dictionary<string, string>
                        {
                            { "audience", appConfigService.GlobalApiBaseUrl }
                        })
                    };

                    IsAuthenticating = true;
                    var loginResult = await Client.LoginAsync(request);
                    if (loginResult.IsError)
                    {
                        return loginResult;
                    }

                    var userId = DecodeIdentityTokenUserId(loginResult.IdentityToken);

                    if (!string.IsNullOrEmpty(userId))
                    {
                        await authenticationCacheService.CacheTokens(loginResult.AccessToken, loginResult.RefreshToken,
                        userId);
                    }

                    return loginResult;
                }
                finally
                {
                    IsAuthenticating = false;
                }
            });
        }

        #endregion
    }
}
