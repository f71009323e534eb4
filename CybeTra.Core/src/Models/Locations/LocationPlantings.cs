/*
 * A planting entry in a location's JSON, with its Id read from planting_id.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.Locations;

public class LocationPlantings
{
    #region Public Properties
    
    [JsonPropertyName("planting_id")]
    public string Id { get; set; }

    public string Name { get; set; }
    
    #endregion
}
