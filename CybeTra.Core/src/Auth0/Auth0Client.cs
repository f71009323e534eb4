using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;

namespace CybeTra.Core.Auth0
{
    /// <summary>
    /// Signs in to the Auth0 tenant with OpenID Connect (authorization code with PKCE) in the
    /// options' browser, and signs out through the tenant's /v2/logout page.
    /// </summary>
    public class Auth0Client
    {
        private readonly Auth0ClientOptions options;
        private readonly OidcClient oidcClient;

        public Auth0Client(Auth0ClientOptions options)
        {
            this.options = options;
            oidcClient = new OidcClient(new OidcClientOptions
            {
                Authority = Authority,
                ClientId = options.ClientId,
                Scope = options.Scope,
                RedirectUri = options.RedirectUri,
                PostLogoutRedirectUri = options.RedirectUri,
                Browser = options.Browser,
                // Only the tokens are used, so the user info endpoint is not called.
                LoadProfile = false,
            });
        }

        private string Authority => options.Authority ?? "https://" + options.Domain;

        /// <summary>
        /// Extra authorize parameters (such as the audience) come in the request.
        /// </summary>
        public Task<LoginResult> LoginAsync(LoginRequest request = null, CancellationToken cancellationToken = default)
        {
            return oidcClient.LoginAsync(request ?? new LoginRequest(), cancellationToken);
        }

        /// <summary>
        /// Opens the tenant's logout page, which ends the browser session and redirects back to
        /// the app.
        /// </summary>
        public Task<BrowserResult> LogoutAsync(CancellationToken cancellationToken = default)
        {
            var logoutUrl = new RequestUrl(Authority + "/v2/logout").Create(new Parameters
            {
                { "client_id", options.ClientId },
                { "returnTo", options.RedirectUri }
            });

            return options.Browser.InvokeAsync(
                new BrowserOptions(logoutUrl, options.RedirectUri) { DisplayMode = DisplayMode.Hidden },
                cancellationToken);
        }
    }
}
