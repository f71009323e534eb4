/*
 * Procedure configuration entry read with Newtonsoft.Json. Type, Module and Parameters are
 * declared nullable and stay null when absent; only Name is declared non-nullable.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.StandardOperatingProcedures;

public class StandardOperatingProceduresConfig
{
    #region Public Properties

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("type")]
    public string? Type { get; set; }

    [JsonProperty("module")]
    public string? Module { get; set; }

    [JsonProperty("parameters")]
    public List<StandardOperatingProceduresConfigParameters>? Parameters { get; set; }

    #endregion
}
