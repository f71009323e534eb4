/*
 * Holds a start and an end date as raw strings.
 */
namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresDateRange {
        public string start { get; set; }
        public string end { get; set; }
    }
}
