/*
 * Refresh token request fields, which Newtonsoft.Json writes under the names refresh_token,
 * grant_type and client_id.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.RequestData
{
    public class RefreshTokenRequestData
    {
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }
    }
}
