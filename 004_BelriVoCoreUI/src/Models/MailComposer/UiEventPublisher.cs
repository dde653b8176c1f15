/*
 * Wraps one process-wide Prism event aggregator so that every MailComposerNotifyEvent instance
 * publishes and subscribes on the same events. The type argument picks the channel (mail data,
 * address or attachment). Each channel carries an EventResultMessage holding a result and optional
 * text.
 */
using Prism.Events;
using System;

namespace BelriVo.Core.UI.Models.MailComposer
{
    /// <summary>
    /// UiEventPublisher.cs
    /// UI Events publishing Interfaces
    /// </summary>
    public class MailComposerNotifyEvent
    {
        /// <summary>
        /// Being static, it is shared by all instances and also serves as the lock around each
        /// aggregator call.
        /// </summary>
        private static IEventAggregator sInstance { get; } = new EventAggregator();
        public void Publish<T>(EventResultMessage errorMessage) where T : PubSubEvent<EventResultMessage>, new()
        {
            lock (sInstance)
            {
                sInstance.GetEvent<T>().Publish(errorMessage);
            }
        }

        /// <summary>
        /// The default ThreadOption runs the handler on the thread that publishes.
        /// </summary>
        public SubscriptionToken Subscribe<T>(Action<EventResultMessage> subScriber, ThreadOption threadingOption = ThreadOption.PublisherThread) where T : PubSubEvent<EventResultMessage>, new()
        {
            lock (sInstance)
            {
                return sInstance.GetEvent<T>().Subscribe(subScriber, threadingOption);
            }
        }
        public void Unsubscribe<T>(Action<EventResultMessage> subScriber) where T : PubSubEvent<EventResultMessage>, new()
        {
            lock (sInstance)
            {
                sInstance.GetEvent<T>().Unsubscribe(subScriber);
            }
        }
    }

    public class MailDataNotifyEvent : PubSubEvent<EventResultMessage> { }
    public class AddressNotifyEvent : PubSubEvent<EventResultMessage> { }
    public class AttachmentNotifyEvent : PubSubEvent<EventResultMessage> { }

    public class EventResultMessage
    {
        public EventResult Result { get; }
        public string Message { get; }

        /// <summary>
        /// This leaves Result at its default value and Message null.
        /// </summary>
        public EventResultMessage() { }

        public EventResultMessage(EventResult result)
        {
            Result = result;
        }
        public EventResultMessage(EventResult result, string message)
        {
            Result = result;
            Message = message;
        }
    }
}
