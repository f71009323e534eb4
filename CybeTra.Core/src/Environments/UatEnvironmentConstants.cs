/*
 * Holds the UAT environment's compile-time settings: the API host, App Center secrets, the
 * Application Insights connection, the Auth0 domain, client id and API key, and map keys for each
 * platform.
 */
namespace CybeTra.Core.Environments
{
    public static class UatEnvironmentConstants
    {
        /// <summary>
        /// Because this and every value below are const, they are inlined into callers at compile
        /// time, so a change needs those callers to be rebuilt.
        /// </summary>
        public const string Name = "UAT";

        public static class Api
        {
            public const string GlobalApiDomain = "api.uat.example";
        }

        public static class AppCenter
        {
            public const string DroidSecret = "<UAT_APPCENTER_ANDROID_SECRET>";
            public const string iOSSecret = "<UAT_APPCENTER_IOS_SECRET>";
        }

        public static class ApplicationInsights
        {
            public const string ConnectionString =
                "InstrumentationKey=<UAT_APPINSIGHTS_INSTRUMENTATION_KEY>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<UAT_APPINSIGHTS_APPLICATION_ID>";
        }

        public static class Auth
        {
            /// <summary>
            /// Has its own domain, unlike SIT, which shares the PROD value.
            /// </summary>
            public const string Auth0Domain = "auth-uat.example";
            public const string Auth0ClientId = "<UAT_AUTH0_CLIENT_ID>";
            public const string XApiKey = "<UAT_X_API_KEY>";
        }

        public static class Maps
        {
            public const string DroidGoogleMapsApiKey = "<UAT_ANDROID_GOOGLE_MAPS_API_KEY>";
            public const string iOSGoogleMapsApiKey = "<UAT_IOS_GOOGLE_MAPS_API_KEY>";
            public const string UwpGoogleMapsApiKey = "";
        }
    }
}
