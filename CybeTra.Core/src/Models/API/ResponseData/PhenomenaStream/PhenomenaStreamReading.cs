/*
 * Represents one stream reading with start, end and recorded times held as Unix milliseconds. It
 * also holds a type string, a value, and an IsPrediction flag that is not serialised. The debugger
 * label turns the times into site-local time by resolving the user data manager and the time zone
 * service from the Prism container.
 */
using System.Diagnostics;

using Newtonsoft.Json;

using Prism.Ioc;

using CybeTra.Core.Extensions;
using CybeTra.Core.Managers.Interfaces;
using CybeTra.Core.Services.Interfaces;

namespace CybeTra.Core.Models.API.ResponseData.PhenomenaStream {
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class PhenomenaStreamReading {
        /// <summary>
        /// Unix time in milliseconds. For example, 60000 gives 1970-01-01 00:01 UTC in
        /// TimeEndAsDateTimeOffset, which is recalculated on each read.
        /// </summary>
        public long TimeEnd { get; set; }
        [JsonIgnore]
        public DateTimeOffset TimeEndAsDateTimeOffset => DateTimeOffset.FromUnixTimeMilliseconds(TimeEnd);
        public long TimeStart { get; set; }
        [JsonIgnore]
        public DateTimeOffset TimeStartAsDateTimeOffset => DateTimeOffset.FromUnixTimeMilliseconds(TimeStart);
        public long TimeRecorded { get; set; }
        public string Type { get; set; }
        public PhenomenaStreamReadingValue Value { get; set; }
        [JsonIgnore]
        public bool IsPrediction { get; set; }
        
        
        /// <summary>
        /// Resolves both services from ContainerLocator each time the debugger evaluates it, so the
        /// container must already be set up when a reading is inspected.
        /// </summary>
        private string DebuggerDisplay {
            get {
                var userDataManager = ContainerLocator.Container.Resolve<IUserDataManager>();
                var timeZoneService = ContainerLocator.Container.Resolve<ITimeZoneService>();
                var timeStart = timeZoneService.ConvertUtcToSiteTime(TimeStartAsDateTimeOffset.UtcDateTime, userDataManager.SiteTimeZoneId);
                var timeEnd = timeZoneService.ConvertUtcToSiteTime(TimeEndAsDateTimeOffset.UtcDateTime, userDataManager.SiteTimeZoneId);
 
                // Averages and sums are shown with three decimals, so 2.5 appears as "2.500". When
                // Value, one of its fields or a converted time is null, that slot is left blank.
                return $"Ave {Value?.Average?.ToString("F3")} | Sum {Value?.Sum?.ToString("F3")} |  {timeStart?.ToString("dd/MM/yyyy HH:mm")} | {timeEnd?.ToString("dd/MM/yyyy HH:mm")}";
            }
        }
    }
}
