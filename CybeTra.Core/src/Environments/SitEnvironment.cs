/*
 * Supplies SIT configuration to the base environment. The constructor hands the API host to the
 * base class, and the secret and maps key are each picked by matching the inherited Platform
 * against Android and iOS.
 */
using Microsoft.Maui.Devices;

namespace CybeTra.Core.Environments;

public class SitEnvironment : BaseEnvironment
{
    public SitEnvironment()
        : base("api.sit.example")
    {
    }

    public override string AppCenterSecret
    {
        get
        {
            if (Platform == DevicePlatform.Android)
                return "<sit-android-app-center-secret>";
            else if (Platform == DevicePlatform.iOS)
                return "<sit-ios-app-center-secret>";

            // Platforms other than Android and iOS reach this line and get null, whereas the maps
            // key gives them an empty string.
            return null;
        }
    }

    public override string Auth0Domain => "auth.prod.example";

    public override string Auth0ClientId => "<sit-auth0-client-id>";

    public override string XApiKey => "<sit-x-api-key>";

    public override string GoogleMapsApiKey
    {
        get
        {
            // Android and iOS each have their own key; any other platform gets an empty string
            // rather than null.
            if (Platform == DevicePlatform.Android)
                return "<sit-android-google-maps-api-key>";
            else if (Platform == DevicePlatform.iOS)
                return "<sit-ios-google-maps-api-key>";
            else
                return "";
        }
    }

    public override string AppInsightsConnectionString => "InstrumentationKey=<sit-instrumentation-key>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<sit-application-id>";

    public override string Name => "SIT";
}
