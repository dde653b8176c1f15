/*
 * Tracks, per message id, whether a receive is in progress and exposes it as an observable
 * true/false flag. ReceiveTemplate creates or reuses the message's entry, sets the flag to true
 * and hands the entry to the subclass's DoReceive, which passes the entry's notification to the
 * protocol layer. When that notification gets a session result, FinishReceiving sets the flag to
 * false and drops the notification. One dictionary, locked on itself, holds the entries, and
 * Cleanup prunes those that nobody observes and no receive is waiting on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Common.Behavior
{
    using DataStore = BelriVo.Core.DataStore;
    public abstract class AbstractReceiverBehavior
    {
        #region Class property
        /// <summary>
        /// Subject holds the current flag, and Notification is non-null only while a receive is
        /// outstanding. Cleanup needs Notification to be null, and the subject to have no
        /// observers, before it removes the entry.
        /// </summary>
        protected class ReceiveFinishValue
        {
            public BehaviorSubject<bool> Subject { get; set; }
            public CheckReceiveFinishNotification Notification { get; set; }
        }

        /// <summary>
        /// Only OnSessionResult acts, and it ends the receive for Key whatever the result; all
        /// other callbacks are ignored.
        /// </summary>
        protected class CheckReceiveFinishNotification : IProtocolNotification
        {
            #region Variables
            AbstractReceiverBehavior _behavior;
            #endregion

            #region Property
            public long Key { get; }
            #endregion

            public CheckReceiveFinishNotification(AbstractReceiverBehavior behavior, long key)
            {
                _behavior = behavior;
                Key = key;
            }

            #region IProtocolNotification Impl
            public void OnSessionInterrupt(IAccount account, SessionType sessionType, TriggerType trigger)
            {
            }

            public void OnNewMessages(IAccount account, SessionType sessionType, DataStore.IFolder folder, IList<long> messageIds, TriggerType trigger)
            {
            }

            public void OnOldMessageSyncPeriodDetermined(IAccount account, SessionType sessionType, DataStore.IFolder folder, DateTime determinedPeriodStart)
            {
            }

            public void OnSessionProgress(IAccount account, SessionType sessionType, SessionProgress progress)
            {
            }

            public void OnSessionResult(IAccount account, SessionType sessionType, ISessionResult result, TriggerType trigger)
            {
                _behavior.FinishReceiving(this);
            }

            public void OnSessionStart(IAccount account, SessionType sessionType, TriggerType trigger)
            {
            }

            public void OnBodyReceived(IAccount account, SessionType sessionType, DataStore.IFolder folder, long messageId)
            {
            }

            public void OnRequestBodyStructure(IAccount account, SessionType sessionType, DataStore.IFolder folder, TriggerType trigger)
            {
            }

            public void OnBodyStructureReceived(IAccount account, SessionType sessionType, DataStore.IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestAllParts(IAccount account, SessionType sessionType, DataStore.IFolder folder, TriggerType trigger)
            {
            }

            public void OnRequestCheckNewMessage(IAccount account, IList<DataStore.IFolder> folders, TriggerType trigger)
            {
            }
            #endregion
        }
        #endregion

        #region Cache Key
        /// <summary>
        /// Keyed by message id, and also used as the lock object for every method here.
        /// </summary>
        readonly Dictionary<long, ReceiveFinishValue> _notifications = new Dictionary<long, ReceiveFinishValue>();
        #endregion

        #region Abstract method
        protected abstract void DoReceive(IAccount account, DataStore.IFolder folder, DataStore.IMessage message, ReceiveFinishValue value, ProtocolTaskPriority? priority);
        #endregion

        #region Protected Method
        public int GetNotificationCount()
        {
            lock (_notifications)
            {
                return _notifications.Count;
            }
        }

        public void ReceiveTemplate(IAccount account, DataStore.IFolder folder, DataStore.IMessage message, ProtocolTaskPriority? priority)
        {
            lock (_notifications)
            {
                var key = message.MessageId;
                // Excludes this key so an existing entry and its subject are reused, not dropped
                // and recreated.
                Cleanup(key);
                if (!_notifications.TryGetValue(key, out var valueSet))
                {
                    var subject = new BehaviorSubject<bool>(false);
                    var notification = new CheckReceiveFinishNotification(this, key);
                    valueSet = new ReceiveFinishValue
                    {
                        Subject = subject,
                        Notification = notification
                    };
                    _notifications.Add(key, valueSet);
                }
                else
                {
                    // An entry made earlier by GetLoadingObservable has no Notification, so one is
                    // attached before receiving.
                    if (valueSet.Notification == null)
                    {
                        valueSet.Notification = new CheckReceiveFinishNotification(this, key);
                    }
                }

                // Sent before DoReceive so observers see true before completion can be reported. A
                // repeat call while a receive is pending reuses the same notification and sends
                // true again.
                valueSet.Subject.OnNext(true);
                // Runs inside the lock. Because Monitor locks are reentrant, a result delivered
                // synchronously on this thread can still enter FinishReceiving, while one from
                // another thread waits for this call to return.
                DoReceive(account, folder, message, valueSet, priority);
            }
        }

        /// <summary>
        /// Creates an entry without a notification if none exists. The BehaviorSubject replays its
        /// latest value, so a new subscriber at once sees either false or true.
        /// </summary>
        public IObservable<bool> GetLoadingObservable(DataStore.IMessage message)
        {
            lock (_notifications)
            {
                var key = message.MessageId;
                Cleanup(key);
                if (!_notifications.TryGetValue(key, out var valueSet))
                {
                    var subject = new BehaviorSubject<bool>(false);
                    valueSet = new ReceiveFinishValue
                    {
                        Subject = subject,
                    };
                    _notifications.Add(key, valueSet);
                }

                return valueSet.Subject.AsObservable();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Keys already removed are ignored. With Notification cleared, Cleanup(null) removes this
        /// entry immediately if nobody observes it, along with any other stale entries.
        /// </summary>
        protected void FinishReceiving(CheckReceiveFinishNotification notification)
        {
            lock (_notifications)
            {
                if (_notifications.TryGetValue(notification.Key, out var pair))
                {
                    pair.Subject.OnNext(false);
                    pair.Notification = null;
                    Cleanup(null);
                }
            }
        }

        /// <summary>
        /// Skips excludeKey when one is given. The query is lazy, so the keys are copied with
        /// ToList first, because removing entries while enumerating the dictionary would throw.
        /// </summary>
        protected void Cleanup(long? excludeKey)
        {
            lock (_notifications)
            {
                var pairs = _notifications.Where(pair => !pair.Value.Subject.HasObservers
                                                              && pair.Value.Notification == null);
                if (excludeKey != null)
                    pairs = pairs.Where(pair => !pair.Key.Equals(excludeKey));

                var removedKeys = pairs.Select(pair => pair.Key).ToList();
                foreach (var key in removedKeys)
                {
                    _notifications.Remove(key);
                }
            }
        }
        #endregion
    }
}
