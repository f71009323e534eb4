/*
 * Holds the DEV environment's compile-time settings in one nested class per service: the API host,
 * App Center secrets for each mobile platform, the Application Insights connection, Auth0 sign-in
 * values and Google Maps keys for each platform.
 */
namespace CybeTra.Core.Environments
{
    public static class DevEnvironmentConstants
    {
        /// <summary>
        /// Because these are const, each value is copied into the calling code when that code
        /// compiles, so a change here reaches callers only after they are rebuilt.
        /// </summary>
        public const string Name = "DEV";

        public static class Api
        {
            public const string GlobalApiDomain = "api.dev.example";
        }

        public static class AppCenter
        {
            public const string DroidSecret = "<DEV_APPCENTER_ANDROID_SECRET>";
            public const string iOSSecret = "<DEV_APPCENTER_IOS_SECRET>";
        }

        public static class ApplicationInsights
        {
            /// <summary>
            /// Semicolon-separated key=value pairs in the Application Insights connection-string
            /// format.
            /// </summary>
            public const string ConnectionString =
                "InstrumentationKey=<DEV_APPINSIGHTS_INSTRUMENTATION_KEY>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<DEV_APPINSIGHTS_APPLICATION_ID>";
        }

        public static class Auth
        {
            public const string Auth0Domain = "auth-dev-sit.example";
            public const string Auth0ClientId = "<DEV_AUTH0_CLIENT_ID>";
            public const string XApiKey = "<DEV_X_API_KEY>";
        }

        public static class Maps
        {
            public const string DroidGoogleMapsApiKey = "<DEV_ANDROID_GOOGLE_MAPS_API_KEY>";
            public const string iOSGoogleMapsApiKey = "<DEV_IOS_GOOGLE_MAPS_API_KEY>";
            public const string UwpGoogleMapsApiKey = "";
        }
    }
}
