/*
 * Wraps the API's list of sites and adds an IsEmpty marker for the blank placeholder.
 */
using Newtonsoft.Json;
using CybeTra.Core.Models.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.Sites {
    public class SitesModel : BaseFarmApiResponse, ICacheable, IEmpty {
        [JsonIgnore]
        public static SitesModel Empty => new SitesModel { IsEmpty = true };
        public bool IsEmpty { get; set; }

        /// <summary>
        /// Initialised to an empty list, so Empty also enumerates safely.
        /// </summary>
        public List<Site> Sites { get; set; } = new List<Site>();
    }
}
