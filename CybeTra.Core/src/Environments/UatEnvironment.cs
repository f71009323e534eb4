/*
 * Supplies UAT configuration to the base environment. The constructor passes the API host to the
 * base class, and both per-platform values branch on the inherited Platform, checking Android
 * first and then iOS.
 */
using Microsoft.Maui.Devices;

namespace CybeTra.Core.Environments;

public class UatEnvironment : BaseEnvironment
{
    public UatEnvironment()
        : base("api.uat.example")
    {
    }

    public override string AppCenterSecret
    {
        get
        {
            if (Platform == DevicePlatform.Android)
                return "<uat-android-app-center-secret>";
            else if (Platform == DevicePlatform.iOS)
                return "<uat-ios-app-center-secret>";

            // Reached only when Platform is neither Android nor iOS, so callers of this property
            // must handle null.
            return null;
        }
    }

    public override string Auth0Domain => "auth.uat.example";

    public override string Auth0ClientId => "<uat-auth0-client-id>";

    public override string XApiKey => "<uat-x-api-key>";

    public override string GoogleMapsApiKey
    {
        get
        {
            // The else branch returns an empty string, so unlike the secret above, this property
            // does not return null for unsupported platforms.
            if (Platform == DevicePlatform.Android)
                return "<uat-android-google-maps-api-key>";
            else if (Platform == DevicePlatform.iOS)
                return "<uat-ios-google-maps-api-key>";
            else
                return "";
        }
    }

    public override string AppInsightsConnectionString => "InstrumentationKey=<uat-instrumentation-key>;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=<uat-application-id>";

    public override string Name => "UAT";
}
