/*
 * Adapts the platform web authenticator to the OIDC client's browser interface. It opens the start
 * URL, waits for the redirect to the end URL, and rebuilds that redirect as one URL string for the
 * client to parse.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.Client;
using IdentityModel.OidcClient.Browser;
using Microsoft.Maui.Authentication;

namespace CybeTra.Core.Auth0
{
    public class WebBrowserAuthenticator : IBrowser
    {
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                var authResult = await WebAuthenticator.Default.AuthenticateAsync(
                    new Uri(options.StartUrl),
                    new Uri(options.EndUrl));
                // The properties returned by the authenticator are encoded as query parameters on
                // the end URL, so the client gets a single response string.
                var url = new RequestUrl(options.EndUrl)
                    .Create(new Parameters(authResult.Properties));
                // When the rebuilt URL ends with this encoded suffix, the URL is cut at the
                // suffix's last occurrence so it doesn't become part of the final parameter value.
                if (url.EndsWith("%23_%3D_"))
                    url = url.Substring(0, url.LastIndexOf("%23_%3D_"));
                return new BrowserResult {Response = url, ResultType = BrowserResultType.Success};
            }
            catch (TaskCanceledException)
            {
                // Only a cancelled task becomes a result here. Any other exception from the
                // authenticator or from building the URLs goes to the caller.
                return new BrowserResult
                {
                    ResultType = BrowserResultType.UserCancel,
                    ErrorDescription = "Login canceled by the user."
                };
            }
        }
    }
}
