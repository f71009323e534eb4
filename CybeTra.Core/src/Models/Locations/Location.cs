/*
 * Models a site read with System.Text.Json from snake_case fields. Assigning the raw latlong array
 * also builds a rounded Coordinates object.
 */
using System.Text.Json.Serialization;
using CybeTra.Core.Helpers;

namespace CybeTra.Core.Models.Locations;

public class Location
{
    #region Private Members

    private LatLong latLong;

    #endregion
    
    #region Public Properties
    
    [JsonPropertyName("place_id")]
    public string PlaceId { get; set; }

    [JsonPropertyName("site_name")]
    public string Name { get; set; }
    
    [JsonPropertyName("timezone")]
    public string TimeZone { get; set; }

    [JsonPropertyName("psgs")]
    public List<LocationPsgs> Psgs { get; set; }

    [JsonPropertyName("plantings")]
    public List<LocationPlantings> Plantings { get; set; }

    [JsonPropertyName("latlong")]
    public LatLong LatLong
    {
        get => latLong;
        set
        {
            latLong = value;
          
            // A null array, or one with fewer than two entries, leaves Coordinates as it was
            // rather than clearing it. Index 0 becomes Longitude and index 1 becomes Latitude,
            // each passed through MathsHelper.Round with 2 as the second argument.
            if (latLong?.Coordinates is not null && latLong.Coordinates.Length >= 2)
            {
                Coordinates = new()
                {
                    Longitude = MathsHelper.Round(latLong.Coordinates[0],2),
                    Latitude = MathsHelper.Round(latLong.Coordinates[1],2)
                };
            }
        }
    }

    /// <summary>
    /// Filled by the LatLong setter, but it has a public setter of its own, so other code can
    /// overwrite it independently.
    /// </summary>
    public Coordinates Coordinates { get; set; }

    #endregion
}
