/*
 * Maps the token endpoint's snake_case JSON response through Newtonsoft into the access token, the
 * product list, the client details, the expiry and refresh counters, the scope, the status and the
 * token type.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.ResponseData {
    public class RefreshTokenResponseData {
        [JsonProperty(PropertyName = "access_token")] public string AccessToken { get; set; }
        [JsonProperty(PropertyName = "api_product_list")] public string ApiProductList { get; set; }
        /// <summary>
        /// The product list comes in two forms: api_product_list as a single string and
        /// api_product_list_json as a list of strings.
        /// </summary>
        [JsonProperty(PropertyName = "api_product_list_json")] public List<string> ApiProductListJson { get; set; }
        [JsonProperty(PropertyName = "application_name")] public string ApplicationName { get; set; }
        [JsonProperty(PropertyName = "client_id")] public string ClientId { get; set; }
        /// <summary>
        /// The JSON key has a dot in it ("developer.email"), so it has to be bound by this exact
        /// name.
        /// </summary>
        [JsonProperty(PropertyName = "developer.email")] public string DeveloperEmail { get; set; }
        /// <summary>
        /// The expiry, issue time and refresh count values are typed as strings, so any arithmetic
        /// on them needs parsing first.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")] public string ExpiresIn { get; set; }
        [JsonProperty(PropertyName = "issued_at")] public string IssuedAt { get; set; }
        [JsonProperty(PropertyName = "organization_name")] public string OrganizationName { get; set; }
        [JsonProperty(PropertyName = "refresh_count")] public string RefreshCount { get; set; }
        [JsonProperty(PropertyName = "refresh_token_expires_in")] public string RefreshTokenExpiresIn { get; set; }
        [JsonProperty(PropertyName = "scope")] public string Scope { get; set; }
        [JsonProperty(PropertyName = "status")] public string Status { get; set; }
        [JsonProperty(PropertyName = "token_type")] public string TokenType { get; set; }
    }
}
