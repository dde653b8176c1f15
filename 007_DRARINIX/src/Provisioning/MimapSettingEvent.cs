/*
 * Prism event type that carries MimapSettingEventValues to subscribers.
 */
using Prism.Events;

namespace DRARINIX.Provisioning
{
    internal class MimapSettingEvent : PubSubEvent<MimapSettingEventValues>
    {
    }
}
