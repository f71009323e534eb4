/*
 * Supplies the development configuration: fixed domains, client id and API key, plus an AppCenter
 * secret and Google Maps key chosen from the device platform each time they are read.
 */
using Microsoft.Maui.Devices;

namespace CybeTra.Core.Environments;

public class DevEnvironment : BaseEnvironment
{
    public DevEnvironment()
        : base("api.dev.example") { }

    /// <summary>
    /// Platforms other than Android and iOS get null here.
    /// </summary>
    public override string AppCenterSecret =>
        Platform == DevicePlatform.Android ? "YOUR_ANDROID_APPCENTER_SECRET"
        : Platform == DevicePlatform.iOS ? "YOUR_IOS_APPCENTER_SECRET"
        : null;

    public override string Auth0Domain => "auth.dev.example";

    public override string Auth0ClientId => "YOUR_AUTH0_CLIENT_ID";

    public override string XApiKey => "YOUR_X_API_KEY";

    /// <summary>
    /// Platforms other than Android and iOS get an empty string here, not null.
    /// </summary>
    public override string GoogleMapsApiKey =>
        Platform == DevicePlatform.Android ? "YOUR_ANDROID_GOOGLE_MAPS_API_KEY"
        : Platform == DevicePlatform.iOS ? "YOUR_IOS_GOOGLE_MAPS_API_KEY"
        : "";

    public override string AppInsightsConnectionString =>
        "InstrumentationKey=YOUR_INSTRUMENTATION_KEY;IngestionEndpoint=https://australiaeast-1.in.applicationinsights.azure.com/;LiveEndpoint=https://australiaeast.livediagnostics.monitor.azure.com/;ApplicationId=YOUR_APPLICATION_ID";

    public override string Name => "DEV";
}
