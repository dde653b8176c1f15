/*
 * Gives read-only access to an update-info notification: every property forwards to the held
 * UpdateInfoNotificationData, and ToUpdateInfoNotificationData returns that same data without
 * building a new object.
 */
using System;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    public class LocalUpdateInfoNotification : IUpdateInfoNotification
    {
        private readonly UpdateInfoNotificationData _data;

        public int Id => _data.Id;
        public int VersionCode => _data.VersionCode;
        public int Severity => _data.Severity;
        public string MessageJp => _data.MessageJp;
        public string MessageEn => _data.MessageEn;
        public string Url => _data.Url;
        public DateTimeOffset Expires => _data.Expires;
        public bool KeepNotifying => _data.KeepNotifying;

        /// <summary>
        /// The data is kept with no null check, so a null only fails at the first property read.
        /// </summary>
        public LocalUpdateInfoNotification(UpdateInfoNotificationData data) =>
            _data = data;

        public UpdateInfoNotificationData ToUpdateInfoNotificationData() => _data;
    }
}
