/*
 * Holds a cacheable group of phenomena streams for one weather location. It carries the group's
 * name, time zone, coordinates and whether it is a weather station, along with the plantings
 * linked to it as flat entities and grouped by location.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using CybeTra.Core.Extensions;
using CybeTra.Core.Helpers;
using CybeTra.Core.Models.API.ResponseData;
using System;
using System.Collections.Generic;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.API.ResponseData.Plantings;
using CybeTra.Core.Models.Locations;

namespace CybeTra.Core.Models.GrowingConditions
{
    public class BasePhenomenaStreamGroup : ICacheable, IPhenomenaStreamGroup
    {
        public string Id { get; set; }

        public string WeatherLocationId { get; set; }

        public string Name { get; set; }

        public string TimeZone { get; set; }

        public bool IsWeatherStation { get; set; }

        public List<PlantingFarmStructureEntity> Plantings { get; set; }

        public List<LocationPlantings> LocationPlantings { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        /// <summary>
        /// Because of JsonIgnore, this is never read from JSON, so every instance, deserialised
        /// ones included, starts with the initialiser's value of true.
        /// </summary>
        [JsonIgnore]
        public bool Cached { get; set; } = true;
    }
}
