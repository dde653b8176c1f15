// Stand-in for Prism (Prism.Core, Prism.Events): not the real library; a publish/subscribe hub of typed events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread,
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        // The context of the thread that built the aggregator receives UIThread subscriptions.
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType { SynchronizationContext = _context };
                    _events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>Unsubscribes the subscription it names when disposed.</summary>
    public sealed class SubscriptionToken : IDisposable, IEquatable<SubscriptionToken>
    {
        private readonly Guid _id = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribe;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            _unsubscribe = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other) => other != null && other._id == _id;

        public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

        public override int GetHashCode() => _id.GetHashCode();

        public void Dispose()
        {
            _unsubscribe?.Invoke(this);
            _unsubscribe = null;
        }
    }

    public abstract class EventBase
    {
        public SynchronizationContext SynchronizationContext { get; set; }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
        }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private sealed class Subscription
        {
            public SubscriptionToken Token;
            public Delegate Strong;
            public WeakReference Target;
            public MethodInfo Method;
            public ThreadOption Option;
            public Predicate<TPayload> Filter;

            /// <summary>The live action, or null once a weakly held subscriber has been collected.</summary>
            public Action<TPayload> GetAction()
            {
                if (Strong != null)
                {
                    return (Action<TPayload>)Strong;
                }
                var target = Target.Target;
                return target == null ? null : (Action<TPayload>)Method.CreateDelegate(typeof(Action<TPayload>), target);
            }
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action) => Subscribe(action, ThreadOption.PublisherThread);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption) => Subscribe(action, threadOption, false);


        /// <summary>Without keepSubscriberReferenceAlive only a weak reference to the subscriber's target is kept.</summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter = null)
        {
            var weak = !keepSubscriberReferenceAlive && action.Target != null;
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(Unsubscribe),
                Strong = weak ? null : action,
                Target = weak ? new WeakReference(action.Target) : null,
                Method = action.Method,
                Option = threadOption,
                Filter = filter,
            };
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public virtual void Publish(TPayload payload)
        {
            List<Subscription> subscriptions;
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.GetAction() == null);
                subscriptions = _subscriptions.ToList();
            }
            foreach (var subscription in subscriptions)
            {
                var action = subscription.GetAction();
                if (action == null || (subscription.Filter != null && !subscription.Filter(payload)))
                {
                    continue;
                }
                switch (subscription.Option)
                {
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    case ThreadOption.UIThread when SynchronizationContext != null:
                        SynchronizationContext.Post(_ => action(payload), null);
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                var found = _subscriptions.FirstOrDefault(s => Matches(s, subscriber));
                if (found != null)
                {
                    _subscriptions.Remove(found);
                }
            }
        }

        public override void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
            {
                _subscriptions.RemoveAll(s => s.Token.Equals(token));
            }
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                return _subscriptions.Any(s => Matches(s, subscriber));
            }
        }

        private static bool Matches(Subscription subscription, Action<TPayload> subscriber) =>
            subscription.Method == subscriber.Method &&
            ReferenceEquals(subscription.Strong?.Target ?? subscription.Target?.Target, subscriber.Target);
    }
}
