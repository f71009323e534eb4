/*
 * Groups the latest readings for one phenomena ID.
 */
namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    public class PhenomenaStreamLatestReadings {
        public List<PhenomenaStreamLatestReading> Readings { get; set; }
        public string PhenomenaId { get; set; }
    }
}
