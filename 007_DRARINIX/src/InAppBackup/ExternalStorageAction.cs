using System;
using Prism.Events;

namespace DRARINIX.InAppBackup
{
    /// <summary>
    /// Passes the result of the platform's storage permission screen to the pages waiting for it.
    /// </summary>
    public abstract class ExternalStorageAction : IExternalStorageAction
    {
        static readonly EventAggregator _events = new EventAggregator();

        public abstract void StartPermissionScreen(string operationType);

        public void NotifyActivityResult(ExternalStoragePermissionEventType type, string uri = null)
        {
            lock (_events)
            {
                var val = new ExternalStoragePermissionEventValues()
                {
                    Type = type,
                    Uri = uri,
                };
                _events.GetEvent<ExternalStoragePermissionEvent>().Publish(val);
            }
        }

        public SubscriptionToken Subscribe(Action<ExternalStoragePermissionEventValues> action)
        {
            lock (_events)
            {
                return _events.GetEvent<ExternalStoragePermissionEvent>().Subscribe(action);
            }
        }

        public void Unsubscribe(Action<ExternalStoragePermissionEventValues> action)
        {
            lock (_events)
            {
                _events.GetEvent<ExternalStoragePermissionEvent>().Unsubscribe(action);
            }
        }
    }

    internal class ExternalStoragePermissionEvent : PubSubEvent<ExternalStoragePermissionEventValues>
    {
    }
}
