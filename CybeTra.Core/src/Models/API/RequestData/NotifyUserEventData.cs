/*
 * Carries a user event notification as four strings (user, place, source and event type), each
 * null unless set.
 */
using Newtonsoft.Json;

namespace CybeTra.Core.Models.API.RequestData
{
    public class NotifyUserEventData
    {
        public string UserId { get; set; }

        public string PlaceId { get; set; }

        public string Source { get; set; }

        public string EventType { get; set; }
    }
}
