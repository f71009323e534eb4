/*
 * Models a farm site: its boundaries, gridded weather coordinates, time zone fields, locations and
 * an IsSelected UI flag. Equals compares the ID and coordinates first, then the stream groups,
 * plantings and child sites, either as the same instance or as matching serialised JSON.
 * GetHashCode uses only the ID and coordinates. GetPsgsFromLocations turns each location's primary
 * app weather group into a BasePhenomenaStreamGroup that carries that location's details.
 */
using System;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using CybeTra.Core.Extensions;
using CybeTra.Core.Models.API.ResponseData.Blocks;
using CybeTra.Core.Models.GrowingConditions;
using CybeTra.Core.Models.Interfaces;
using CybeTra.Core.Models.Locations;

namespace CybeTra.Core.Models.API.ResponseData.Sites {
    public class Site : FarmStructureEntity, IPhenomenaStreamGroupAware<BasePhenomenaStreamGroup> {
        public List<Geography> Boundaries { get; set; }
        public double? GriddedWeatherLatitude { get; set; }
        public double? GriddedWeatherLongitude { get; set; }
        
        /// <summary>
        /// Backing field for IsSelected, so changes go through the base SetProperty.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Only System.Text.Json ignores this property. Newtonsoft still serialises it. The
        /// attribute is fully qualified because both namespaces are imported.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsSelected {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }
        public string MicrosoftTimeZone { get; set; }
        /// <summary>
        /// Only System.Text.Json reads the "timezone" name. Newtonsoft binds by the property name.
        /// </summary>
        [JsonPropertyName("timezone")]
        public string TimeZone { get; set; }
        public string TimeZoneId { get; set; }
        private List<Location> locations;
        public List<Location> Locations
        {
            get => locations;
            set => locations = value;
        }

        public bool? DisplayReadingsHourly { get; set; }

        /// <summary>
        /// Each check applies the same rule: if the other site's value is null, this site's value
        /// must also be null. Otherwise the values must be equal, and for the collections, matching
        /// ToSafeJson strings also count. For example, two different Plantings lists with the same
        /// content fail List.Equals, which compares references, but pass when their JSON strings
        /// match. The ID is compared first, and a mismatch there returns false at once.
        /// </summary>
        public override bool Equals(object? obj) {
            var site = obj as Site;
            if (site is not null && site.Id.Equals(Id)) {
                if (site.GriddedWeatherLongitude?.Equals(GriddedWeatherLongitude) ?? GriddedWeatherLongitude == null) {
                    if (site.GriddedWeatherLatitude?.Equals(GriddedWeatherLatitude) ?? GriddedWeatherLatitude == null) {
                        if ((site.PhenomenaStreamGroups?.Equals(PhenomenaStreamGroups) ?? PhenomenaStreamGroups == null) || site.PhenomenaStreamGroups.ToSafeJson().Equals(PhenomenaStreamGroups.ToSafeJson())) {
                            if((site.Plantings?.Equals(Plantings) ?? Plantings == null) || site.Plantings.ToSafeJson().Equals(Plantings.ToSafeJson()))
                            {
                                return (site.Sites?.Equals(Sites) ?? Sites == null) || site.Sites.ToSafeJson().Equals(Sites.ToSafeJson());
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses only the ID and coordinates, which every pair of equal sites shares, so equal sites
        /// get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            return (Id, GriddedWeatherLongitude, GriddedWeatherLatitude).GetHashCode();
        }

        /// <summary>
        /// The locations parameter hides the field of the same name, so this method uses only the
        /// list passed in. A location with no tagged group adds nothing, so the result can be
        /// shorter than the input. Each location must have non-null Coordinates and Psgs.
        /// </summary>
        public List<BasePhenomenaStreamGroup> GetPsgsFromLocations(List<Location> locations) {
            var psgs = new List<BasePhenomenaStreamGroup>();

            foreach (var location in locations)
            {
                var appPsg = IterateAllPsgsToGetAppPsg(location.Psgs);
                if(appPsg != null)
                {
                    var extendedPsg = new BasePhenomenaStreamGroup()
                    {
                        Id = appPsg.Id,
                        WeatherLocationId = location.PlaceId,
                        Name = location.Name,
                        TimeZone = location.TimeZone,
                        LocationPlantings = location.Plantings,
                        Latitude = location.Coordinates.Latitude,
                        Longitude = location.Coordinates.Longitude,
                    };
                    psgs.Add(extendedPsg);
                }
            }

            return psgs;
        }

        /// <summary>
        /// Returns the first group whose Tags contain "APP:WEATHER:PRIMARY" and skips groups whose
        /// Tags are null. Returns null when no group matches, and the caller treats that as "skip
        /// this location".
        /// </summary>
        LocationPsgs IterateAllPsgsToGetAppPsg(List<LocationPsgs> psgs)
        {
            foreach (var psg in psgs)
            {
                if(psg.Tags is not null)
                {
                    if (psg.Tags.Contains("APP:WEATHER:PRIMARY"))
                    {
                        return psg;
                    }
                }
            }

            return null;
        }
    }
}
