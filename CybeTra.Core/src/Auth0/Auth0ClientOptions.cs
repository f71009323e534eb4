/*
 * Holds the settings for an OpenID Connect sign-in; the constructor fills in defaults: the openid
 * scope, a custom-scheme redirect URI, and a browser built on the platform web authenticator.
 */
using IdentityModel.OidcClient.Browser;

namespace CybeTra.Core.Auth0
{
    public class Auth0ClientOptions
    {
        public Auth0ClientOptions()
        {
            Scope = "openid";
            RedirectUri = "myapp://callback";
            Browser = new WebBrowserAuthenticator();
        }

        public string Domain { get; set; }
        /// <summary>
        /// Where sign-in goes; "https://" + Domain when not set.
        /// </summary>
        public string Authority { get; set; }
        public string ClientId { get; set; }
        public string RedirectUri { get; set; }
        public string Scope { get; set; }
        public IBrowser Browser { get; set; }
    }
}
