/*
 * Declares one async call that takes a fetch function and yields a PhenomenaDictionary.
 */
using System;
using System.Threading.Tasks;
using Common.Phenomena.Models;

namespace Common.Phenomena.Interfaces
{
	public interface IPhenomenaCacheService
	{
		Task<PhenomenaDictionary> GetOrFetchAsync(Func<Task<PhenomenaDictionary>> fetchFunc);
	}
}
