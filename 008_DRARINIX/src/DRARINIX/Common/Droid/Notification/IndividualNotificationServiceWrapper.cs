/*
 * Postpones building IndividualNotificationService until a member is first used. The version check
 * and, on Oreo and later, channel group creation happen then rather than when the wrapper is
 * constructed. Every member forwards to that single instance.
 */
using System;
using DRARINIX.Notification;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using System.Threading.Tasks;

namespace DRARINIX.Common.Droid.Notification
{
    public class IndividualNotificationServiceWrapper : IIndividualNotificationService
    {
        private readonly Lazy<IndividualNotificationService> _instance;

        public IndividualNotificationService Instance => _instance.Value;

        public IndividualNotificationServiceWrapper(Context context)
        {
            // Lazy's default thread-safe mode builds at most one instance, even if several first
            // calls arrive at once. The context stays captured until then.
            _instance = new Lazy<IndividualNotificationService>(() => new IndividualNotificationService(context));
        }

        public bool IsAvailable => Instance.IsAvailable;
        public Task<IIndividualNotification> CreateAsync(string address) => Instance.CreateAsync(address);
        public Task DeleteAsync(IIndividualNotification notification) => Instance.DeleteAsync(notification);
        public Task<IList<IIndividualNotification>> GetAllSettingsAsync() => Instance.GetAllSettingsAsync();
        public IList<IIndividualNotification> GetAllSettings() => Instance.GetAllSettings();
        public void OnLocaleChanged() => Instance.OnLocaleChanged();
        public void OpenSettings(IIndividualNotification notification) => Instance.OpenSettings(notification);
    }
}
