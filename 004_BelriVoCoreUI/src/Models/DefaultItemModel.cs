/*
 * Wraps a default notification setting for display. The constructor copies its Id and Category
 * once, so later changes to the setting do not reach those two properties, while Notification
 * keeps the live reference.
 */
namespace BelriVo.Core.UI.Models
{
    using System;
    using BelriVo.Core.Notification;
    using Reactive.Bindings;

    /// <summary>
    /// Default item model.
    /// </summary>
    public class DefaultItemModel : IDisposable
    {
        public string Id { get; }

        public string Category { get; }

        public IDefaultNotificationSetting Notification { get; }

        private bool _disposed { get; set; }

        /// <summary>
        /// The notification must not be null, because its Id and Category are read right away.
        /// </summary>
        public DefaultItemModel(IDefaultNotificationSetting notification)
        {
            this.Notification = notification;
            this.Id = notification.Id;
            this.Category = notification.Category;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag turns repeated calls into no-ops. Nothing else is released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
        }

        ~DefaultItemModel()
        {
            Dispose(false);
        }
    }
}
