namespace CybeTra
{
    using Microsoft.Maui.Controls;
    using IdentityModel.OidcClient.Browser;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Supplies the browser step of the OIDC sign-in by driving a WebView that is on screen, so the
    /// login pages appear inside the app rather than in an external browser.
    /// </summary>
    public class WebViewBrowserAuthenticator : IBrowser
    {
        private readonly WebView _webView;

        public WebViewBrowserAuthenticator(WebView webView)
            => _webView = webView;

        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var tcs = new TaskCompletionSource<BrowserResult>();

            // A new handler is attached on every call and none is ever removed, so the earlier
            // handlers still fire on later navigations; the status check below stops a finished
            // task from being set a second time.
            _webView.Navigated += (sender, e) =>
            {
                // Any URL that begins with the redirect address ends the flow, including ones that
                // carry an error in the query; OidcClient parses Response to tell success from
                // error.
                if (e.Url.StartsWith(options.EndUrl))
                {
                    // Hide the ` WebView` with auth flow
                    _webView.WidthRequest = 0;
                    _webView.HeightRequest = 0;

                    // Complete the auth flow
                    if (!tcs.Task.IsCompleted)
                        tcs.SetResult(new BrowserResult()
                        {
                            ResultType = BrowserResultType.Success, // stands for the complete authentication flow
                            Response = e.Url.ToString(),
                        });
                }
            };

            // Show the `WebView` with auth flow
            _webView.WidthRequest = 600;
            _webView.HeightRequest = 600;

            // Start the auth flow
            _webView.Source = new UrlWebViewSource { Url = options.StartUrl };

            // Waits until the redirect address is reached or the token is cancelled.
            using var registration = cancellationToken.Register(() => tcs.TrySetCanceled(cancellationToken));
            return await tcs.Task;
        }
    }
}
