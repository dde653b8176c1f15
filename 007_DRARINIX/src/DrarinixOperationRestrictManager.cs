/*
 * Holds process-wide operation state in static fields: a restrict state, a request-backup state
 * and an in-app backup state. All three are read and written under one shared lock. Setting the
 * restrict state also publishes the new value through a static Prism event aggregator to delegates
 * added with Subscribe. The two backup states change without any notification.
 */
using Prism.Events;

namespace DRARINIX
{
    public class DrarinixOperationRestrictManager
    {
        /// <summary>
        /// One lock guards all three state fields. The aggregator calls lock on the aggregator
        /// instance instead.
        /// </summary>
        private static readonly object _lockAppObject = new object();
        private static IEventAggregator sInstance { get; } = new EventAggregator();

        public static RestrictState OperationRestrictState
        {
            get
            {
                lock (_lockAppObject)
                {
                    return _restrictState;
                }
            }
            set
            {
                lock (_lockAppObject)
                {
                    _restrictState = value;
                    // Publishing happens while the state lock is held, so a concurrent setter or
                    // getter waits until Publish returns. Every assignment publishes, even when
                    // the value is unchanged.
                    NotifyRestrictState(_restrictState);
                }
            }
        }

        private static RestrictState _restrictState = RestrictState.None;

        public static RequestBackupState RequestBackupState
        {
            get
            {
                lock (_lockAppObject)
                {
                    return _requestBackupState;
                }
            }
            set
            {
                lock (_lockAppObject)
                {
                    _requestBackupState = value;
                }
            }
        }

        private static RequestBackupState _requestBackupState = RequestBackupState.None;

        public static InAppBackupState InAppBackupState
        {
            get
            {
                lock (_lockAppObject)
                {
                    return _inAppBackupState;
                }
            }
            set
            {
                lock (_lockAppObject)
                {
                    _inAppBackupState = value;
                }
            }
        }

        private static InAppBackupState _inAppBackupState = InAppBackupState.None;

        public static void Subscribe(System.Action<RestrictState> subScriber)
        {
            lock (sInstance)
            {
                // The Contains check keeps the same delegate from being registered twice, so each
                // publish reaches it once.
                if (!sInstance.GetEvent<OperationRestrictEvent>().Contains(subScriber))
                {
                    sInstance.GetEvent<OperationRestrictEvent>().Subscribe(subScriber);
                }
            }
        }

        public static void Unsubscribe(System.Action<RestrictState> subScriber)
        {
            lock (sInstance)
            {
                sInstance.GetEvent<OperationRestrictEvent>().Unsubscribe(subScriber);
            }
        }

        private static void NotifyRestrictState(RestrictState state)
        {
            lock (sInstance)
            {
                sInstance.GetEvent<OperationRestrictEvent>().Publish(state);
            }
        }
    }

    /// <summary>
    /// Prism event type that carries the new restrict state to subscribers.
    /// </summary>
    public class OperationRestrictEvent : PubSubEvent<RestrictState>
    {
    }
}
