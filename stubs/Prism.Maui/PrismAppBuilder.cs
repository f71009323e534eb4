// Stand-in for Prism (Prism.Maui): PrismAppBuilder and UsePrism, written from the project's callers.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Prism.AppModel;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;

namespace Prism
{
    /// <summary>
    /// Configures the container, the navigation observers and the application's window. The
    /// registrations are made at once (into the application's services); the window callback runs
    /// when the application creates its window, with a navigation service for that window.
    /// </summary>
    public sealed class PrismAppBuilder
    {
        private readonly PrismContainer container;
        private readonly NavigationObserverHub observers;

        internal PrismAppBuilder(PrismContainer container, NavigationObserverHub observers)
        {
            this.container = container;
            this.observers = observers;
        }

        internal Func<INavigationService, Task> WindowCallback { get; private set; }

        public PrismAppBuilder RegisterTypes(Action<IContainerRegistry> registerTypes)
        {
            registerTypes(container);
            return this;
        }

        public PrismAppBuilder AddGlobalNavigationObserver(Action<IObservable<NavigationRequestContext>> addObserver)
        {
            addObserver(observers);
            return this;
        }

        public PrismAppBuilder CreateWindow(Func<INavigationService, Task> createWindow)
        {
            WindowCallback = createWindow;
            return this;
        }

        /// <summary>
        /// A window the application created: kept by the window manager, its pages told when the
        /// application sleeps and resumes, and the window callback navigating in it.
        /// </summary>
        internal void OnWindowCreated(Window window)
        {
            var windowManager = (WindowManager)container.Resolve<IWindowManager>();
            windowManager.Add(window);
            window.Stopped += (_, _) => ForEachLifecycleAware(window, aware => aware.OnSleep());
            window.Resumed += (_, _) => ForEachLifecycleAware(window, aware => aware.OnResume());

            if (WindowCallback == null)
            {
                return;
            }

            var scope = container.CreateScope();
            var navigationService = scope.ServiceProvider.GetRequiredService<INavigationService>();
            var navigation = WindowCallback(navigationService);
            navigation.ContinueWith(
                task => System.Diagnostics.Trace.WriteLine($"The window callback failed: {task.Exception}"),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        private static void ForEachLifecycleAware(Window window, Action<IApplicationLifecycleAware> action)
        {
            var pages = new[] { window.Page }.Concat(window.Navigation.ModalStack)
                .SelectMany(PageNavigationService.PageTree)
                .ToList();
            var targets = pages.SelectMany(page => new object[] { page, page.BindingContext })
                .OfType<IApplicationLifecycleAware>()
                .Distinct()
                .ToList();
            foreach (var target in targets)
            {
                action(target);
            }
        }
    }
}

namespace Prism.Ioc
{
    public static class PrismMauiAppBuilderExtensions
    {
        /// <summary>
        /// Puts the container over the application's services, runs <paramref name="configure"/>,
        /// and hooks the creation of the application's window (the application registered before
        /// with UseMauiApp is created through the container and starts on a placeholder page that
        /// the window callback navigates away from).
        /// </summary>
        public static MauiAppBuilder UsePrism(this MauiAppBuilder builder, Action<PrismAppBuilder> configure)
        {
            var services = builder.Services;
            var registry = new NavigationRegistry();
            var container = new PrismContainer(services, registry);
            var observers = new NavigationObserverHub();
            var windowManager = new WindowManager();
            ContainerLocator.SetContainer(container);

            services.AddSingleton(registry);
            services.AddSingleton(observers);
            services.AddSingleton<IWindowManager>(windowManager);
            services.AddSingleton<IEventAggregator, EventAggregator>();
            services.AddScoped<IPageAccessor, PageAccessor>();
            services.AddScoped<IContainerProvider>(sp => container.ForScope(sp));
            services.AddScoped<INavigationService>(sp => (INavigationService)PrismContainer.Create(sp, typeof(PageNavigationService)));
            services.AddSingleton<IMauiInitializeService>(new ProviderInitializer(container));

            var prismAppBuilder = new PrismAppBuilder(container, observers);
            configure(prismAppBuilder);

            var application = services.LastOrDefault(d => d.ServiceType == typeof(IApplication));
            if (application?.ImplementationType != null)
            {
                var applicationType = application.ImplementationType;
                services.Replace(ServiceDescriptor.Singleton<IApplication>(sp =>
                {
                    var app = (Application)PrismContainer.Create(sp, applicationType);
                    app.ChildAdded += (_, e) =>
                    {
                        if (e.Element is Window window)
                        {
                            prismAppBuilder.OnWindowCreated(window);
                        }
                    };

                    if (prismAppBuilder.WindowCallback != null && !OverridesCreateWindow(applicationType))
                    {
#pragma warning disable CS0618 // The single-window page: the window is created with it, then navigated.
                        app.MainPage = new WindowPlaceholderPage();
#pragma warning restore CS0618
                    }

                    return app;
                }));
            }

            return builder;
        }

        private static bool OverridesCreateWindow(Type applicationType)
        {
            var method = applicationType.GetMethod("CreateWindow", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, new[] { typeof(IActivationState) }, null);
            return method != null && method.DeclaringType != typeof(Application);
        }

        private sealed class ProviderInitializer : IMauiInitializeService
        {
            private readonly PrismContainer container;

            public ProviderInitializer(PrismContainer container) => this.container = container;

            public void Initialize(IServiceProvider services) => container.SetProvider(services);
        }
    }
}
