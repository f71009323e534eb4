/*
 * Turns a site into weather locations by first collecting every phenomena stream group reachable
 * from it. The collection starts with the site's own groups and then recurses through its
 * plantings and child sites. Duplicates are removed with Distinct. One location is either the
 * first group by name or the group matching the current weather location's Id, and the list form
 * concatenates the locations of all groups in name order. A null site yields null, or an empty
 * list for the list form.
 */
using CybeTra.Core.Models.Locations;
using CybeTra.Core.Models.API.ResponseData.PhenomenaStream;
using CybeTra.Core.Models.API.ResponseData.Sites;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class SiteExtensions
    {
        public static WeatherLocation ToWeatherLocation(this Site site, WeatherLocation currentWeatherLocation, IDiagnosticsService diagnosticsService)
        {
            if (site == null)
            {
                return null;
            }

            // Ordering by Name makes "first" mean the alphabetically first group, not the order in
            // which groups were found.
            var phenomenaStreamgroups = site.SelectDescendantPhenomenaStreamGroups<BasePhenomenaStreamGroup>().Distinct().OrderBy(psg => psg.Name);
            var validPhenomenaStreamGroup = phenomenaStreamgroups?.FirstOrDefault();

            return validPhenomenaStreamGroup?.ToWeatherLocation(currentWeatherLocation);
        }

        public static WeatherLocation ToCurrentWeatherLocation(this Site site, WeatherLocation currentWeatherLocation, IDiagnosticsService diagnosticsService)
        {
            if (site == null)
            {
                return null;
            }

            var phenomenaStreamgroups = site.SelectDescendantPhenomenaStreamGroups<BasePhenomenaStreamGroup>().Distinct();
            // If currentWeatherLocation is null, this matches groups whose WeatherLocationId is
            // null. If no group matches, the result is null.
            var validPhenomenaStreamGroup = phenomenaStreamgroups?.Where(psg => psg.WeatherLocationId == currentWeatherLocation?.WeatherLocationId).FirstOrDefault();

            return validPhenomenaStreamGroup?.ToWeatherLocation(currentWeatherLocation);
        }

        public static List<WeatherLocation> ToWeatherLocations(this Site site, PhenomenaStreams phenomenaStreams, WeatherLocation currentWeatherLocation)
        {
            if (site == null)
            {
                return new List<WeatherLocation>();
            }

            var result = site.SelectDescendantPhenomenaStreamGroups<BasePhenomenaStreamGroup>().Distinct().OrderBy(psg => psg.Name).SelectMany(psg => psg.ToWeatherLocations(currentWeatherLocation)).ToList();

            return result;
        }

        public static bool HasPhenomenaStreamGroups(this Site site)
        {
            // Also false for a null site, because the extension returns an empty list for a null
            // receiver.
            return site.SelectDescendantPhenomenaStreamGroups<BasePhenomenaStreamGroup>().Any();
        }

        /// <summary>
        /// The result can hold the same group more than once, since a group reachable through
        /// several paths is added each time. The callers in this class deduplicate with Distinct.
        /// </summary>
        public static List<TPhenomenaStreamGroup> SelectDescendantPhenomenaStreamGroups<TPhenomenaStreamGroup>(this IHasDescendants descendantsAwareObject) where TPhenomenaStreamGroup : IPhenomenaStreamGroup
        {
            if (descendantsAwareObject == null)
            {
                return new List<TPhenomenaStreamGroup>();
            }

            var phenomenaStreamGroups = new List<TPhenomenaStreamGroup>();

            // 1. get List<PhenomenaStreamGroup/BasePhenomenaStreamGroup> /node/ from parent(planting/site) 
            if (descendantsAwareObject is IPhenomenaStreamGroupAware<TPhenomenaStreamGroup> phenomenaStreamGroupAware)
            {
                if (phenomenaStreamGroupAware.PhenomenaStreamGroups?.Any() == true)
                {
                    phenomenaStreamGroups.AddRange(phenomenaStreamGroupAware.PhenomenaStreamGroups);
                }
            }

            // 2. recursively get all nodes from children
            var farmStructures = new List<Models.API.ResponseData.Blocks.FarmStructureEntity>().Concat(descendantsAwareObject.Plantings ?? new List<Models.API.ResponseData.Plantings.PlantingFarmStructureEntity>()).Concat(descendantsAwareObject.Sites ?? new List<Site>());
            // Recursion ends at structures with no plantings or sites. Each level returns its own
            // groups followed by those of its children, depth-first.
            var lowerDescendants = farmStructures?.Select(farmStructure => farmStructure.SelectDescendantPhenomenaStreamGroups<TPhenomenaStreamGroup>());

            if (lowerDescendants != null && lowerDescendants.Any())
            {
                foreach (var descendantList in lowerDescendants)
                {
                    if (descendantList != null)
                    {
                        phenomenaStreamGroups.AddRange(descendantList);
                    }
                }
            }

            return phenomenaStreamGroups;
        }
    }
}
