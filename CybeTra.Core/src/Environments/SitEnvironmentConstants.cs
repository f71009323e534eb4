/*
 * Holds the SIT environment's compile-time settings, mirroring the nested classes and member names
 * of the other environment classes.
 */
namespace CybeTra.Core.Environments
{
    public static class SitEnvironmentConstants
    {
        /// <summary>
        /// Because this is a compile-time constant, callers see a new value only after they are
        /// rebuilt.
        /// </summary>
        public const string Name = "SIT";

        public static class Api
        {
            public const string GlobalApiDomain = "api.sit.example";
        }

        public static class AppCenter
        {
            public const string DroidSecret = "<SIT_APPCENTER_ANDROID_SECRET>";
            public const string iOSSecret = "<SIT_APPCENTER_IOS_SECRET>";
        }

        public static class ApplicationInsights
        {
            /// <summary>
            /// Shares its endpoint entries with the other environments; only the instrumentation
            /// key and application id differ.
            /// </summary>
            public const string ConnectionString =
                "InstrumentationKey=<SIT_APPINSIGHTS_INSTRUMENTATION_KEY>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<SIT_APPINSIGHTS_APPLICATION_ID>";
        }

        public static class Auth
        {
            /// <summary>
            /// Equal to ProdEnvironmentConstants.Auth.Auth0Domain, unlike DEV and UAT, which each
            /// use their own domain.
            /// </summary>
            public const string Auth0Domain = "auth.example";
            public const string Auth0ClientId = "<SIT_AUTH0_CLIENT_ID>";
            public const string XApiKey = "<SIT_X_API_KEY>";
        }

        public static class Maps
        {
            public const string DroidGoogleMapsApiKey = "<SIT_ANDROID_GOOGLE_MAPS_API_KEY>";
            public const string iOSGoogleMapsApiKey = "<SIT_IOS_GOOGLE_MAPS_API_KEY>";
            public const string UwpGoogleMapsApiKey = "";
        }
    }
}
