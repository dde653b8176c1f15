/*
 * Facade for individual notifications that picks its implementation once, at construction, by OS
 * version, and forwards every call to it. On Android 7.1 and earlier the fallback reports
 * IsAvailable false and throws on CreateAsync. Its other members return empty results or do
 * nothing, so callers should check IsAvailable before creating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using DRARINIX.Notification;

namespace DRARINIX.Common.Droid.Notification
{
    public class IndividualNotificationService : IIndividualNotificationService
    {
        /// <summary>
        /// Fixed for the lifetime of the object; the version check is never repeated.
        /// </summary>
        private readonly IIndividualNotificationService _serviceImpl;

        public IndividualNotificationService(Context context)
        {
            if (Build.VERSION.SdkInt <= BuildVersionCodes.NMr1)
            {
                _serviceImpl = new IndividualNotificationServiceForAndroidNOrOlder();
                return;
            }

            // Building the Oreo implementation immediately creates its notification channel group.
            _serviceImpl = new IndividualNotificationServiceForAndroidO(context);
        }

        public bool IsAvailable => _serviceImpl.IsAvailable;

        public Task<IIndividualNotification> CreateAsync(string address) => _serviceImpl.CreateAsync(address);
        public Task DeleteAsync(IIndividualNotification notification) => _serviceImpl.DeleteAsync(notification);
        public Task<IList<IIndividualNotification>> GetAllSettingsAsync() => _serviceImpl.GetAllSettingsAsync();
        public IList<IIndividualNotification> GetAllSettings() => _serviceImpl.GetAllSettings();
        public void OnLocaleChanged() => _serviceImpl.OnLocaleChanged();
        public void OpenSettings(IIndividualNotification notification) => _serviceImpl.OpenSettings(notification);
    }



    internal class IndividualNotificationServiceForAndroidNOrOlder : IIndividualNotificationService
    {
        public bool IsAvailable => false;

        public Task<IIndividualNotification> CreateAsync(string address)
        {
            // The method is not async, so this throws at the call itself rather than returning a
            // faulted task.
            throw new InvalidOperationException("Individual Notification is available only in Oreo or later.");
        }

        public Task DeleteAsync(IIndividualNotification notification)
        {
            return Task.CompletedTask;
        }

        public IList<IIndividualNotification> GetAllSettings()
        {
            // A new empty list on each call, so a caller changing it affects no later result.
            return Enumerable.Empty<IIndividualNotification>().ToList();
        }

        public Task<IList<IIndividualNotification>> GetAllSettingsAsync()
        {
            // Wraps the synchronous result in an already completed task.
            return Task.FromResult(GetAllSettings());
        }

        public void OnLocaleChanged()
        {
            // do nothing
        }

        public void OpenSettings(IIndividualNotification notification)
        {
            // do nothing
        }
    }
}
