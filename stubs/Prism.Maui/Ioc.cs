// Stand-in for Prism (Prism.Core, Prism.Maui): the container (IContainerRegistry, IContainerProvider, ContainerLocator) over Microsoft.Extensions.DependencyInjection, written from the project's callers.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Prism.Navigation;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        T Resolve<T>();
    }

    public interface IContainerRegistry
    {
        IContainerRegistry Register<TFrom, TTo>() where TTo : class, TFrom;

        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : class, TFrom;

        /// <summary>One instance per scope; every page navigated to gets its own scope.</summary>
        IContainerRegistry RegisterScoped<TFrom, TTo>() where TTo : class, TFrom;

        /// <summary>Registers the page under its type name, with no view model type (found by name).</summary>
        IContainerRegistry RegisterForNavigation<TView>() where TView : Microsoft.Maui.Controls.Page;

        /// <summary>Registers the page under its type name, with the view model set as its binding context.</summary>
        IContainerRegistry RegisterForNavigation<TView, TViewModel>() where TView : Microsoft.Maui.Controls.Page where TViewModel : class;
    }

    public static class ContainerLocator
    {
        private static PrismContainer container;

        public static IContainerProvider Container => container;

        internal static void SetContainer(PrismContainer value) => container = value;
    }

    /// <summary>
    /// The registrations go into the application's service collection (the last one for a service
    /// wins); resolution uses the provider the application builds from it. Types nobody registered
    /// are still built when they are concrete classes, their constructor arguments taken from the
    /// container.
    /// </summary>
    internal sealed class PrismContainer : IContainerRegistry, IContainerProvider, IServiceProvider
    {
        private readonly IServiceCollection services;
        private IServiceProvider provider;
        private IServiceProvider provisionalProvider;

        public PrismContainer(IServiceCollection services, NavigationRegistry registry)
        {
            this.services = services;
            Registry = registry;
        }

        private readonly PrismContainer root;

        private PrismContainer(IServiceProvider scopeProvider, PrismContainer root)
        {
            provider = scopeProvider;
            this.root = root;
            Registry = root.Registry;
        }

        public NavigationRegistry Registry { get; }

        private IServiceProvider Provider
        {
            get
            {
                if (provider != null)
                {
                    return provider;
                }

                // Resolved before the application was built (while the builder is being configured):
                // a provider over the registrations made so far.
                return provisionalProvider ??= services.BuildServiceProvider();
            }
        }

        internal void SetProvider(IServiceProvider built)
        {
            provider = built;
            provisionalProvider = null;
        }

        internal PrismContainer ForScope(IServiceProvider scopeProvider) => new(scopeProvider, root ?? this);

        /// <summary>The container of the whole application (a scope's container outlives its scope through it).</summary>
        internal PrismContainer Root => root ?? this;

        /// <summary>A new scope under the root: the scoped services resolved from it live with it.</summary>
        internal IServiceScope CreateScope() => Root.Provider.GetRequiredService<IServiceScopeFactory>().CreateScope();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : class, TFrom
        {
            services.AddTransient(typeof(TFrom), sp => Create(sp, typeof(TTo)));
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : class, TFrom
        {
            services.AddSingleton(typeof(TFrom), sp => Create(sp, typeof(TTo)));
            return this;
        }

        public IContainerRegistry RegisterScoped<TFrom, TTo>() where TTo : class, TFrom
        {
            services.AddScoped(typeof(TFrom), sp => Create(sp, typeof(TTo)));
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView>() where TView : Microsoft.Maui.Controls.Page
        {
            Registry.Register(typeof(TView).Name, typeof(TView), null);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>() where TView : Microsoft.Maui.Controls.Page where TViewModel : class
        {
            Registry.Register(typeof(TView).Name, typeof(TView), typeof(TViewModel));
            return this;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        internal object Resolve(Type type)
        {
            return GetService(type) ?? throw new InvalidOperationException($"No registration for {type.FullName} and it cannot be built.");
        }

        public object GetService(Type serviceType) => GetOrCreate(Provider, serviceType);

        /// <summary>Builds an instance of a concrete type, its constructor arguments resolved from the provider.</summary>
        internal static object Create(IServiceProvider serviceProvider, Type type)
        {
            return ActivatorUtilities.CreateInstance(new ConcreteTypeProvider(serviceProvider), type);
        }

        private static object GetOrCreate(IServiceProvider serviceProvider, Type serviceType)
        {
            var service = serviceProvider.GetService(serviceType);
            if (service != null || !IsBuildable(serviceType))
            {
                return service;
            }

            return Create(serviceProvider, serviceType);
        }

        private static bool IsBuildable(Type type)
        {
            return type.IsClass
                && !type.IsAbstract
                && !type.ContainsGenericParameters
                && type != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(type)
                && !type.IsArray
                && type.GetConstructors().Length > 0;
        }

        private sealed class ConcreteTypeProvider : IServiceProvider
        {
            private readonly IServiceProvider inner;

            public ConcreteTypeProvider(IServiceProvider inner) => this.inner = inner;

            public object GetService(Type serviceType)
            {
                // Without the "is it registered" answer, every constructor argument is asked for here.
                if (serviceType == typeof(IServiceProviderIsService) || serviceType == typeof(IServiceProviderIsKeyedService))
                {
                    return null;
                }

                return GetOrCreate(inner, serviceType);
            }
        }
    }
}
