/*
 * Supplies production configuration to the base environment. The constructor passes the API host
 * to the base class, and each per-platform key is chosen by comparing the inherited Platform
 * against Android and iOS.
 */
using Microsoft.Maui.Devices;

namespace CybeTra.Core.Environments;

public class ProdEnvironment : BaseEnvironment
{
    public ProdEnvironment()
        : base("api.prod.example")
    {
    }

    public override string AppCenterSecret
    {
        get
        {
            if (Platform == DevicePlatform.Android)
                return "<prod-android-app-center-secret>";
            else if (Platform == DevicePlatform.iOS)
                return "<prod-ios-app-center-secret>";
            // Any platform other than Android or iOS gets null here, unlike the maps key below,
            // which returns an empty string.
            return null;
        }
    }

    public override string Auth0Domain => "auth.prod.example";

    public override string Auth0ClientId => "<prod-auth0-client-id>";

    public override string XApiKey => "<prod-x-api-key>";

    public override string GoogleMapsApiKey
    {
        get
        {
            // Only Android and iOS get a key; every other platform falls through to an empty
            // string.
            if (Platform == DevicePlatform.Android)
                return "<prod-android-google-maps-api-key>";
            else if (Platform == DevicePlatform.iOS)
                return "<prod-ios-google-maps-api-key>";
            else
                return "";
        }
    }

    public override string AppInsightsConnectionString => "InstrumentationKey=<prod-instrumentation-key>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<prod-application-id>";

    public override string Name => "PROD";
}
