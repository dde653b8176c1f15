/*
 * Gives file pickers a publish/subscribe channel for pick outcomes through one Prism event
 * aggregator shared by all instances. Subclasses implement StartPickFile and report back through
 * NotifyPicked or NotifyCanceled, which publish a list of FilePickEventValues to every subscriber
 * of FilePickEvent. Subscribing, unsubscribing and publishing all run under a lock on the
 * aggregator.
 */
using System.Collections.Generic;
using Prism.Events;

namespace BelriVo.Core.Common.Files
{
    public abstract class FilePickerBase : IFilePicker
    {
        /// <summary>
        /// Static, so subscribers receive results from any picker instance, not only the one they
        /// subscribed through.
        /// </summary>
        private static readonly IEventAggregator _events = new EventAggregator();

        public abstract void StartPickFile();

        public SubscriptionToken Subscribe(System.Action<List<FilePickEventValues>> action)
        {
            lock (_events)
            {
                return _events.GetEvent<FilePickEvent>()
                    .Subscribe(action);
            }
        }

        public void Unsubscribe(System.Action<List<FilePickEventValues>> action)
        {
            lock (_events)
            {
                _events.GetEvent<FilePickEvent>()
                    .Unsubscribe(action);
            }
        }

        public void NotifyPicked(List<FilePickResult> results)
        {
            lock (_events)
            {
                // Adds one Picked entry per result, in the given order. An empty list still
                // publishes an empty list, and a null list throws before anything is published.
                var values = new List<FilePickEventValues>();
                foreach (var result in results)
                {
                    values.Add(new FilePickEventValues
                    {
                        Type = FilePickEventType.Picked,
                        Result = result
                    });
                }

                _events.GetEvent<FilePickEvent>()
                    .Publish(values);
            }
        }

        public void NotifyCanceled()
        {
            lock (_events)
            {
                // Cancellation is sent as a one-element list whose Result is null.
                var values = new List<FilePickEventValues>
                {
                    new FilePickEventValues
                    {
                        Type = FilePickEventType.Canceled
                    }
                };

                _events.GetEvent<FilePickEvent>()
                    .Publish(values);
            }
        }
    }

    internal class FilePickEvent : PubSubEvent<List<FilePickEventValues>>
    {
    }

    public class FilePickEventValues
    {
        /// <summary>
        /// The setters are internal, so only this assembly fills in these values.
        /// </summary>
        public FilePickEventType Type { get; internal set; }

        public FilePickResult Result { get; internal set; }
    }
}
