/*
 * Application object that registers licensing, starts Akavache and hooks exception reporting when
 * constructed. Start and resume each generate a new session id, and start also registers the
 * shared JSON settings with Splat. Sleep blocks until both caches are flushed. Unhandled
 * exceptions reach both the Prism-resolved diagnostics service and the Application Insights
 * client; unobserved task exceptions reach only the latter.
 */
using System;
using System.CodeDom.Compiler;
using System.Reactive;
using System.Reactive.Linq;
using Common.Phenomena;
using Newtonsoft.Json;
using Microsoft.ApplicationInsights;
using Prism.Ioc;
using Akavache;
using Syncfusion.Licensing;
using CybeTra.Core.Helpers;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;
using Exception = System.Exception;
using CybeTra.Core.Exceptions;
using System.Collections.Generic;
using CybeTra.Resources;
using Microsoft.Maui.Controls;
using Splat;

namespace CybeTra;

public partial class App : Application
{
    private readonly TelemetryClient _telemetryClient;

    public App(TelemetryClient telemetryClient)
    {
        SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

        // Names the Akavache application before any BlobCache is touched; the UTC setting at the
        // end of the constructor then makes cached dates come back with UTC kind.
        Akavache.Registrations.Start("App");
        this.InitializeComponent();
        _telemetryClient = telemetryClient;
        // Both handlers run for each unhandled exception, in subscription order.
        AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        BlobCache.ForcedDateTimeKind = DateTimeKind.Utc;
    }

    protected override void OnResume()
    {
        var sessionManager = ContainerLocator.Container.Resolve<ISessionManager>();
        sessionManager.GenerateSessionId();
        base.OnResume();
    }

    protected override void OnSleep()
    {
        base.OnSleep();

        var cacheService = ContainerLocator.Container.Resolve<ICacheService>();
        // Wait blocks until pending writes are persisted, so nothing queued is lost if the process
        // is ended while asleep.
        cacheService.LocalMachineCache.Flush().Wait();

        BlobCache.UserAccount.Flush().Wait();
    }

    protected override void OnStart()
    {
        var sessionManager = ContainerLocator.Container.Resolve<ISessionManager>();
        sessionManager.GenerateSessionId();

        // Replace makes deserialization overwrite existing collections rather than append to them;
        // Auto writes type names only when the runtime type differs from the declared one.
        var jsonSerializerSettings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            TypeNameHandling = TypeNameHandling.Auto,
            Converters = new List<JsonConverter> { new DecimalConverter() }
        };

        DependencyResolverMixins.RegisterConstant(Splat.Locator.CurrentMutable, jsonSerializerSettings, typeof(JsonSerializerSettings));

        base.OnStart();
    }

    private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        try
        {
            var diagnostics = ContainerLocator.Container.Resolve<IDiagnosticsService>();
            // A thrown object that is not an Exception becomes null here; any failure is swallowed
            // so reporting cannot throw from inside the crash handler.
            diagnostics?.TrackError(new UnhandledException(e.ExceptionObject as Exception), null);
        }
        catch (Exception)
        {
        }
    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        _telemetryClient.TrackException(e.ExceptionObject as Exception);
    }

    private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
    {
        _telemetryClient.TrackException(e.Exception);
        e.SetObserved();
    }
}
