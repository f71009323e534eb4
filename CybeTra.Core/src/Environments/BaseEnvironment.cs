/*
 * Holds per-environment configuration behind IEnvironment: subclasses supply credentials, keys and
 * the environment name, while this base keeps the API domain given at construction and reads the
 * device platform again on every access.
 */
using Microsoft.Maui.Devices;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Environments;

public abstract class BaseEnvironment : IEnvironment
{
    private const string DroidAppCenterSecretPrefix = "android";
    private const string iOSAppCenterSecretPrefix = "ios";

    public string GlobalApiDomain { get; }
    protected DevicePlatform Platform => DeviceInfo.Platform;
    /// <summary>
    /// Maps the current platform to a short prefix; any platform other than Android or iOS gets
    /// null.
    /// </summary>
    protected string? AppCenterSecretPrefix =>
        Platform == DevicePlatform.Android ? DroidAppCenterSecretPrefix
        : Platform == DevicePlatform.iOS ? iOSAppCenterSecretPrefix
        : null;
    public abstract string AppCenterSecret { get; }
    public abstract string Auth0ClientId { get; }
    public abstract string XApiKey { get; }
    public abstract string Auth0Domain { get; }
    public abstract string? GoogleMapsApiKey { get; }
    public abstract string AppInsightsConnectionString { get; }
    public abstract string Name { get; }

    protected BaseEnvironment(string globalApiDomain)
    {
        GlobalApiDomain = globalApiDomain;
    }
}
