// Stand-in for the Sentry.Maui package: UseSentry on the MAUI app builder, handing the options to the Sentry SDK.
using Microsoft.Maui.Hosting;

namespace Sentry.Maui
{
    /// <summary>The Sentry SDK's options as the app configures them at start-up.</summary>
    public class SentryMauiOptions : SentryOptions
    {
    }

    public static class SentryMauiAppBuilderExtensions
    {
        /// <summary>
        /// Runs <paramref name="configureOptions"/> now and starts the Sentry SDK with the result.
        /// A missing or unusable DSN (such as a placeholder) leaves Sentry off: its calls then do nothing.
        /// </summary>
        public static MauiAppBuilder UseSentry(this MauiAppBuilder builder, Action<SentryMauiOptions> configureOptions)
        {
            var options = new SentryMauiOptions();
            configureOptions?.Invoke(options);

            if (!Uri.TryCreate(options.Dsn, UriKind.Absolute, out var dsn) || string.IsNullOrEmpty(dsn.UserInfo))
            {
                Console.Error.WriteLine($"Sentry is off: no usable DSN ('{options.Dsn}').");
                return builder;
            }

            try
            {
                SentrySdk.Init(options);
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine($"Sentry is off: {ex.Message}");
            }
            return builder;
        }
    }
}
