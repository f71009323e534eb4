/*
 * Registers the phenomena and unit lookup services as singletons in a dependency injection
 * container, using either a caller-chosen phenomena cache service or the default one.
 */
using Microsoft.Extensions.DependencyInjection;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Manager;
using Common.Phenomena.Services;

namespace Common.Phenomena.Extensions
{
	public static class ServiceCollectionExtensions
	{
		/// <summary>
		/// The type argument replaces DefaultPhenomenaCacheService as the single cache instance.
		/// The remaining registrations are the same as in the parameterless overload.
		/// </summary>
		public static IServiceCollection AddPhenomena<TPhenomenaCacheService>(this IServiceCollection serviceCollection)
			where TPhenomenaCacheService : class, IPhenomenaCacheService
		{
			return serviceCollection
				.AddSingleton<IPhenomenaCacheService, TPhenomenaCacheService>()
				.AddPhenomenaInternal();
		}

		public static IServiceCollection AddPhenomena(this IServiceCollection serviceCollection)
		{
			return serviceCollection
				.AddSingleton<IPhenomenaCacheService, DefaultPhenomenaCacheService>()
				.AddPhenomenaInternal();
		}

		/// <summary>
		/// Both overloads share this method, so the managers and services each get one instance for
		/// the container's lifetime.
		/// </summary>
		private static IServiceCollection AddPhenomenaInternal(this IServiceCollection serviceCollection)
		{
			return serviceCollection
				.AddSingleton<IPhenomenaManager, PhenomenaManager>()
				.AddSingleton<IPhenomenaService, PhenomenaService>()
				.AddSingleton<IUnitDetailsManager, UnitDetailsManager>()
				.AddSingleton<IUnitDetailsService, UnitDetailsService>();
		}
	}
}
