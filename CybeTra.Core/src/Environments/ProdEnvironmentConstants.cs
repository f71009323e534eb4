/*
 * Holds the PROD environment's compile-time settings under the same nested class and member names
 * as the DEV, SIT and UAT classes, so each member has a counterpart in every environment. Because
 * they are const, the values are inlined into callers when those callers compile.
 */
namespace CybeTra.Core.Environments
{
    public static class ProdEnvironmentConstants
    {
        public const string Name = "PROD";

        public static class Api
        {
            public const string GlobalApiDomain = "api.prd.example";
        }

        public static class AppCenter
        {
            public const string DroidSecret = "<PROD_APPCENTER_ANDROID_SECRET>";
            public const string iOSSecret = "<PROD_APPCENTER_IOS_SECRET>";
        }

        public static class ApplicationInsights
        {
            /// <summary>
            /// Uses the same key=value layout and endpoint entries as the other environments; only
            /// the instrumentation key and application id values differ.
            /// </summary>
            public const string ConnectionString =
                "InstrumentationKey=<PROD_APPINSIGHTS_INSTRUMENTATION_KEY>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<PROD_APPINSIGHTS_APPLICATION_ID>";
        }

        public static class Auth
        {
            /// <summary>
            /// SitEnvironmentConstants uses this same Auth0Domain value.
            /// </summary>
            public const string Auth0Domain = "auth.example";
            public const string Auth0ClientId = "<PROD_AUTH0_CLIENT_ID>";
            public const string XApiKey = "<PROD_X_API_KEY>";
        }

        public static class Maps
        {
            public const string DroidGoogleMapsApiKey = "<PROD_ANDROID_GOOGLE_MAPS_API_KEY>";
            public const string iOSGoogleMapsApiKey = "<PROD_IOS_GOOGLE_MAPS_API_KEY>";
            public const string UwpGoogleMapsApiKey = "";
        }
    }
}
