/*
 * Keeps the first non-null dictionary returned by a fetch delegate in memory and returns it on
 * later calls without running their delegates.
 */
using System;
using System.Threading.Tasks;
using Common.Phenomena.Interfaces;
using Common.Phenomena.Models;
namespace Common.Phenomena.Services;

public class DefaultPhenomenaCacheService : IPhenomenaCacheService
{
    private PhenomenaDictionary _phenomenaDictionary;

    public async Task<PhenomenaDictionary> GetOrFetchAsync(Func<Task<PhenomenaDictionary>> fetchFunc)
    {
        if (_phenomenaDictionary != null)
        {
            return _phenomenaDictionary;
        }

        var dictionary = await fetchFunc();

        // A null result leaves the field null, so the next call fetches again.
        return _phenomenaDictionary = dictionary;
    }
}
