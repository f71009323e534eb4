using System;
using Acr.UserDialogs;
using Common.Phenomena;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.Extensions.DependencyInjection;
using Prism.Ioc;
using CybeTra.Core.Helpers;
using CybeTra.Core.Services.Interfaces;
using FFImageLoading.Maui;
using Mopups.Hosting;
using Syncfusion.Maui.Core.Hosting;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Handlers;
using Sentry.Maui;
using SkiaSharp.Views.Maui.Controls.Hosting;
using Microsoft.Maui.Devices;

namespace CybeTra;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        // Dialogs are shown against whichever activity is current when they open, not one captured
        // now.
#if ANDROID
        UserDialogs.Init(() => Platform.CurrentActivity);
#endif
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UsePrism(PrismStartup.Configure)
            .UseFFImageLoading()
            .ConfigureSyncfusionCore()
            .ConfigureMopups()
            .UseSkiaSharp()
            .UseSentry(options =>
            {
                // These run while the builder is configured, so the Prism container must already
                // resolve the config service here.
                options.Dsn = GetSentryDsn();
                options.Environment = GetSentryEnvironment();
                // 1.0 samples every transaction.
                options.TracesSampleRate = 1.0;
            })
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");

                fonts.AddFont("Lato-Regular.ttf", "LatoRegular");
                fonts.AddFont("Lato-Light.ttf", "LatoLight");
                fonts.AddFont("Lato-Bold.ttf", "LatoBold");
            });
        // Drops the extra font padding Android adds above and below label text, so labels line up
        // with their layout bounds.
#if ANDROID
        LabelHandler.Mapper.AppendToMapping("LabelFontPadding", (handler, view) =>
        {
            handler.PlatformView.SetIncludeFontPadding(false);
        });
#endif

        builder.Services.AddSingleton(UserDialogs.Instance);
        // Built lazily on first resolve, reading the connection string from the app config at that
        // point.
        builder.Services.AddSingleton(o =>
        {
            TelemetryConfiguration teleConfig =  TelemetryConfiguration.CreateDefault();
            teleConfig.ConnectionString = GetAppInsightsConnectionString();
            return teleConfig;
        });
        builder.Services.AddSingleton(o => new Microsoft.ApplicationInsights.TelemetryClient(o.GetRequiredService<TelemetryConfiguration>()));

        return builder.Build();
    }

    private static string GetSentryEnvironment()
    {
        var appConfigService = ContainerLocator.Container.Resolve<IAppConfigService>();
        return appConfigService.EnvironmentName;
    }

    private static string GetSentryDsn()
    {
        // Android gets its own DSN; every other platform falls back to the default one.
        if (DeviceInfo.Platform == DevicePlatform.Android)
        {
            return "YOUR_SENTRY_ANDROID_DSN";
        }

        return "YOUR_SENTRY_DEFAULT_DSN";
    }        

    private static string GetAppInsightsConnectionString()
    {
        var appConfigService = ContainerLocator.Container.Resolve<IAppConfigService>();
        return appConfigService.AppInsightsConnectionString;
    }
}
