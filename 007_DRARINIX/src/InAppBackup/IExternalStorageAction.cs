/*
 * Starts a permission screen for an operation type and takes back its result. That result is
 * fanned out to subscribers, and Subscribe returns a Prism token.
 */
using System;
using Prism.Events;

namespace DRARINIX.InAppBackup
{
    public interface IExternalStorageAction
    {
        void StartPermissionScreen(string operationType);
        /// <summary>
        /// The uri parameter defaults to null, so a result can be reported without one.
        /// </summary>
        void NotifyActivityResult(ExternalStoragePermissionEventType type, string uri = null);

        SubscriptionToken Subscribe(Action<ExternalStoragePermissionEventValues> action);
        void Unsubscribe(Action<ExternalStoragePermissionEventValues> action);
    }
}
