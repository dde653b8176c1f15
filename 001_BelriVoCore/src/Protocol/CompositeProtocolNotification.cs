/*
 * Fans each protocol event out to a list of subscribed listeners. Subscribe, Unsubscribe and
 * Dispose change the list while holding a lock on the instance. Each On method copies the list
 * under that same lock, then calls every listener in subscription order outside the lock, so a
 * listener that subscribes or unsubscribes during a callback changes only later rounds. If one
 * listener throws, the exception reaches the caller and the rest of that copy is not called.
 * CloneWithFilter builds a new composite holding only the listeners of one exact runtime type.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol
{
    public class CompositeProtocolNotification : IProtocolNotification, IDisposable
    {
        /// <summary>
        /// Matches on the exact runtime type, so subclasses of type are skipped: asking for
        /// NullProtocolNotification leaves out a DefaultProtocolNotification. Returns null when src
        /// is not a composite, and an empty composite when nothing matches.
        /// </summary>
        public static CompositeProtocolNotification CloneWithFilter(IProtocolNotification src, Type type)
        {
            var ret = new CompositeProtocolNotification();
            if (src is CompositeProtocolNotification c)
            {
                foreach (var notification in c.GetNotifications())
                {
                    if (notification.GetType().Equals(type))
                    {
                        ret.Subscribe(notification);
                    }
                }

                return ret;
            }

            return null;
        }

        /// <summary>
        /// Only touched inside lock(this), either to change it or to copy it in GetNotifications.
        /// </summary>
        private IList<IProtocolNotification> _notifications { get; } = new List<IProtocolNotification>();

        public void Subscribe(IProtocolNotification notification)
        {
            lock (this)
            {
                // Duplicates are kept, so a listener added twice gets every callback twice.
                _notifications.Add(notification);
            }
        }

        public void Unsubscribe(IProtocolNotification notification)
        {
            lock (this)
            {
                // List.Remove drops only the first matching entry, and does nothing for a listener
                // that was never added.
                _notifications.Remove(notification);
            }
        }

        private IList<IProtocolNotification> GetNotifications()
        {
            lock (this)
            {
                // The copy lets callers iterate without holding the lock while listeners run.
                return new List<IProtocolNotification>(_notifications);
            }
        }

        public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnSessionStart(account, sessionType, trigger);
            }
        }

        public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnSessionProgress(account, sessionType, progress);
            }
        }

        public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnSessionResult(account, sessionType, result, trigger);
            }
        }

        public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnSessionInterrupt(account, sessionType, trigger);
            }
        }

        /// <summary>
        /// Virtual, like OnOldMessageSyncPeriodDetermined, so a subclass can replace the fan-out
        /// for these two events only.
        /// </summary>
        public virtual void OnNewMessages(IAccount account, SessionType sessionType, IFolder folder, IList<long> messageIds, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnNewMessages(account, sessionType, folder, messageIds, trigger);
            }
        }

        public virtual void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, IFolder folder, DateTime determinedPeriodStart)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnOldMessageSyncPeriodDetermined(account, sessionType, folder, determinedPeriodStart);
            }
        }

        public void OnBodyReceived(IAccount account, SessionType sessionType, IFolder folder, long messageId)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnBodyReceived(account, sessionType, folder, messageId);
            }
        }

        public void OnRequestBodyStructure(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnRequestBodyStructure(account, sessionType, folder, trigger);
            }
        }

        public void OnBodyStructureReceived(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnBodyStructureReceived(account, sessionType, folder, trigger);
            }
        }

        public void OnRequestAllParts(IAccount account, SessionType sessionType, IFolder folder, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnRequestAllParts(account, sessionType, folder, trigger);
            }
        }

        public void OnRequestCheckNewMessage(IAccount account, IList<IFolder> folders, TriggerType trigger)
        {
            foreach (var notification in GetNotifications())
            {
                notification.OnRequestCheckNewMessage(account, folders, trigger);
            }
        }

        /// <summary>
        /// Only empties the list. The instance stays usable, and a later Subscribe adds to it
        /// again.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                _notifications.Clear();
            }
        }
    }
}
