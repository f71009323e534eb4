/*
 * Payload-free Prism event used as a signal; subscribers receive no data.
 */
using Prism.Events;

namespace CybeTra.Core.Models.Events
{
    public class HourlySopToggleEvent : PubSubEvent
    { }
}
