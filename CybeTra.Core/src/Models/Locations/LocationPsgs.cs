/*
 * A psgs entry in a location's JSON: an Id read from psg_id plus a list of tag strings.
 */
using System.Text.Json.Serialization;

namespace CybeTra.Core.Models.Locations;

public class LocationPsgs
{
    #region Public Properties
    
    [JsonPropertyName("psg_id")]
    public string Id { get; set; }
    
    public List<string> Tags { get; set; }
    
    #endregion
}
