/*
 * Holds the method and presentation strings that control the next-seven-days display.
 */
namespace CybeTra.Core.Models.API.ResponseData.StandardOperatingProcedures {
    public class StandardOperatingProceduresNext7DaysDisplayMode {
        public string Method { get; set; }
        public string Presentation { get; set;}
    }
}
