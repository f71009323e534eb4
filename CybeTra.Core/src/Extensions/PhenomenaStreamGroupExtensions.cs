/*
 * Turns a phenomena stream group into farm API stream group records and into weather location
 * entries for selection. ToWeatherLocation and ToWeatherLocations take planting data from the
 * group's active plantings first and from its location plantings second. Both build each entry
 * through PrepareWeatherLocation, which wraps the group in a one-item stream group list and copies
 * its coordinates. An entry is marked selected when its Id and PlantingId match those of the
 * current weather location.
 */
using CybeTra.Core.Models;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Locations;

namespace CybeTra.Core.Extensions;

public static class PhenomenaStreamGroupExtensions
{
    public static FarmApiPhenomenaStreamGroup? ToFarmApiPhenomenaStreamGroup(
        this BasePhenomenaStreamGroup basePhenomenaStreamGroup,
        int? nodeId = null)
    {
        // Extension methods can be called on a null reference, so a null group returns null here
        // instead of throwing.
        if (basePhenomenaStreamGroup == null)
        {
            return null;
        }

        // GetValueOrDefault turns a missing nodeId into 0.
        return new FarmApiPhenomenaStreamGroup
        {
            WeatherLocationId = basePhenomenaStreamGroup.WeatherLocationId,
            Id = basePhenomenaStreamGroup.Id,
            Name = basePhenomenaStreamGroup.Name,
            TimeZone = basePhenomenaStreamGroup.TimeZone,
            NodeId = nodeId.GetValueOrDefault()
        };
    }
    
    public static WeatherLocation? ToWeatherLocation(this BasePhenomenaStreamGroup basePhenomenaStreamGroup, WeatherLocation? currentWeatherLocation)
    {
        if (basePhenomenaStreamGroup == null)
        {
            return null;
        }

        // Only the first active planting is used.
        var planting = basePhenomenaStreamGroup?.Plantings?.ActiveEntities()?.ToList()?.FirstOrDefault();

        var locationPlanting = basePhenomenaStreamGroup?.LocationPlantings?.FirstOrDefault();

        var plantingName = planting?.Name;
        // The name and the id fall back separately, so when the active planting has a name but a
        // null id, the entry gets its name from the planting and its id from the location
        // planting.
        if (plantingName == null)
        {
           plantingName =locationPlanting?.Name;
        }
        
        var plantingId = planting?.Id;
        if (plantingId == null)
        {
            plantingId = locationPlanting?.Id;
        }
        
        var weatherLocation = basePhenomenaStreamGroup.PrepareWeatherLocation(plantingName, plantingId);
        // Selection requires both the location Id and the PlantingId to match.
        weatherLocation.IsSelected = weatherLocation.Id == currentWeatherLocation?.Id && weatherLocation.PlantingId == currentWeatherLocation?.PlantingId;
        return weatherLocation;
    }

    public static List<WeatherLocation>? ToWeatherLocations(this BasePhenomenaStreamGroup basePhenomenaStreamGroup,
        WeatherLocation? currentWeatherLocation)
    {
        if (basePhenomenaStreamGroup == null)
        {
            return null;
        }

        var weatherLocations = new List<WeatherLocation>();

        var plantings = basePhenomenaStreamGroup?.Plantings?.ActiveEntities()?.ToList();

        var locationPlantings = basePhenomenaStreamGroup?.LocationPlantings?.ToList();

        // Active plantings take priority over location plantings, and the two lists are never
        // mixed. Each planting in the chosen list produces its own entry for the same group.
        if (plantings != null && plantings.Any())
        {
            foreach (var planting in plantings)
            {
                var weatherLocation =
                    basePhenomenaStreamGroup.PrepareWeatherLocation(planting?.Name, planting?.Id);
                weatherLocation.IsSelected = weatherLocation.Id == currentWeatherLocation?.Id && weatherLocation.PlantingId == currentWeatherLocation?.PlantingId;
                weatherLocations.Add(weatherLocation);
            }
        }
        else if (locationPlantings != null && locationPlantings.Any())
        {
            foreach (var locationPlanting in locationPlantings)
            {
                var weatherLocation =
                    basePhenomenaStreamGroup.PrepareWeatherLocation(locationPlanting?.Name,
                        locationPlanting?.Id);
                weatherLocation.IsSelected = weatherLocation.Id == currentWeatherLocation?.Id && weatherLocation.PlantingId == currentWeatherLocation?.PlantingId;
                weatherLocations.Add(weatherLocation);
            }
        }
        else
        {
            // When there are no plantings of either kind, one entry without planting data is
            // produced, and selection compares only the Id.
            var weatherLocation = basePhenomenaStreamGroup.PrepareWeatherLocation();
            weatherLocation.IsSelected = weatherLocation.Id == currentWeatherLocation?.Id;
            weatherLocations.Add(weatherLocation);
            return weatherLocations;
        }

        // For a non-null group the list always holds at least one entry.
        return weatherLocations;
    }

    private static WeatherLocation PrepareWeatherLocation(
        this BasePhenomenaStreamGroup basePhenomenaStreamGroup,
        string? plantingName = null, string? plantingId = null)
    {
        // ToFarmApiPhenomenaStreamGroup is called without a node id, so the wrapped group gets
        // NodeId 0.
        var weatherLocation = new WeatherLocation
        {
            PhenomenaStreamGroups = new List<FarmApiPhenomenaStreamGroup>
            {
                basePhenomenaStreamGroup.ToFarmApiPhenomenaStreamGroup()
            },
            WeatherLocationId = basePhenomenaStreamGroup?.WeatherLocationId,
            Name = basePhenomenaStreamGroup?.Name,
            PlantingName = plantingName,
            PlantingId = plantingId
        };

        // The casts need Latitude and Longitude to have values.
        weatherLocation.Latitude = (double)basePhenomenaStreamGroup?.Latitude!;
        weatherLocation.Longitude = (double)basePhenomenaStreamGroup?.Longitude!;

        return weatherLocation;
    }
}
