/*
 * Payload-free Prism event; publishing it only notifies subscribers, passing no data.
 */
using Prism.Events;

namespace CybeTra.Core.Models.Events
{
    public class TileConfigChangeEvent : PubSubEvent
    {
    }
}
