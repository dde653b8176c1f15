/*
 * Provides listeners that react to no protocol event. Each callback is an empty virtual method, so
 * a subclass overrides only the events it needs and ignores the rest.
 */
using BelriVo.Core.DataStore;
using System;
using System.Collections.Generic;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// Adds nothing, so it behaves exactly like NullProtocolNotification.
    /// CompositeProtocolNotification.CloneWithFilter still treats the two as different types,
    /// because it compares exact runtime types.
    /// </summary>
    public class DefaultProtocolNotification : NullProtocolNotification
    {
    }

    /// <summary>
    /// Doing nothing for every event means an instance can stand wherever an IProtocolNotification
    /// is required, including as a subscriber of CompositeProtocolNotification.
    /// </summary>
    public class NullProtocolNotification : IProtocolNotification
    {
        public virtual void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
        {
        }

        public virtual void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
        {
        }

        public virtual void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
        }

        public virtual void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger) { }

        public virtual void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, IList<long> messageIds, TriggerType trigger)
        {
        }

        public virtual void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder,
            DateTime determinedPeriodStart)
        {
        }

        public virtual void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId)
        {
        }

        public virtual void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder,
            TriggerType trigger)
        {
        }

        public virtual void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder,
            TriggerType trigger)
        {
        }

        public virtual void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
        }

        public virtual void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
        }
    }
}
