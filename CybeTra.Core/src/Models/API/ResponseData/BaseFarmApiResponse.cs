/*
 * Base API response with a message and a success flag, plus a Cached flag that Newtonsoft skips
 * and that defaults to true.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.API.ResponseData.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData
{
    public class BaseFarmApiResponse : IBaseFarmApiResponse, ICacheable
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        [JsonIgnore]
        public bool Cached { get; set; } = true;
    }
}
