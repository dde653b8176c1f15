/*
 * Maps the cause of a session to a task priority, so direct user actions and push events are
 * placed ahead of background syncing.
 */
namespace BelriVo.Core.Protocol
{
    internal static class ProtocolTaskPriorityExtensions
    {
        public static ProtocolTaskPriority ConvertToPriority(this TriggerType triggerType)
        {
            switch (triggerType)
            {
                case TriggerType.UserOperation:
                case TriggerType.Push:
                    return ProtocolTaskPriority.High;
                case TriggerType.WifiAutoReceive:
                case TriggerType.PeriodicAutoSync:
                    return ProtocolTaskPriority.Low;
            }

            // Any trigger not named above, including values added to TriggerType later, gets Low.
            return ProtocolTaskPriority.Low;
        }
    }
}
