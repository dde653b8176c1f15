/*
 * Publishes account add, update and delete events to subscribers through a Prism event aggregator.
 * The aggregator is static, so every instance shares one set of subscribers, including the
 * instances each AccountManager creates. All three operations lock on that aggregator.
 */
using System;
using BelriVo.Core.Logging;
using Prism.Events;

namespace BelriVo.Core
{
    public class AccountMessagingCenter : IAccountMessagingCenter
    {
        private static readonly IEventAggregator _events = new EventAggregator();

        private const string LOG_TAG = "AccountMessagingCenter";

        public void Subscribe(Action<AccountEventValues> action)
        {
            lock (_events)
            {
                Logging.Logging.DebugR(LOG_TAG, "Subscribe", null);
                // Each delegate is registered only once; a repeat Subscribe with the same delegate
                // returns without adding a second subscription.
                if (_events.GetEvent<AccountEvent>().Contains(action))
                {
                    return;
                }
                _events.GetEvent<AccountEvent>().Subscribe(action);
            }
        }

        public void Unsubscribe(Action<AccountEventValues> action)
        {
            lock (_events)
            {
                _events.GetEvent<AccountEvent>().Unsubscribe(action);
            }
        }

        public void NotifyAccountsChanged(AccountEventType type, IAccount account)
        {
            lock (_events)
            {
                var eventValues = new AccountEventValues()
                {
                    Type = type,
                    Account = account
                };
                // Publish runs while the lock is held, so a concurrent Subscribe, Unsubscribe or
                // notification waits until Publish returns.
                _events.GetEvent<AccountEvent>().Publish(eventValues);
            }
        }
    }

    class AccountEvent : PubSubEvent<AccountEventValues>
    {
    }

    public struct AccountEventValues
    {
        public AccountEventType Type { get; internal set; }
        public IAccount Account { get; internal set; }
    }
}
