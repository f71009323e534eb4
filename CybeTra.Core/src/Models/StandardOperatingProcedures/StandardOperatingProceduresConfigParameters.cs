/*
 * One named parameter of a procedure config, listing its per-location entries. Editable and Type
 * are kept as raw JSON strings.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class StandardOperatingProceduresConfigParameters
{
    #region Public Properties

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("editable")]
    public string Editable { get; set; }

    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("locations")]
    public List<StandardOperatingProceduresConfigLocation> Locations { get; set; }

    #endregion
}
