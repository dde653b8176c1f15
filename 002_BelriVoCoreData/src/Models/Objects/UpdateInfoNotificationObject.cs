using System;
using BelriVo.Core.Data.Models.Data;
using Realms;

namespace BelriVo.Core.Data.Models.Objects
{
    /// <summary>
    /// One stored notice of the update information.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class UpdateInfoNotificationObject : RealmObject
    {
        [Preserve]
        internal int Id { get; set; }

        [Preserve]
        internal int VersionCode { get; set; }

        [Preserve]
        internal int Severity { get; set; }

        [Preserve]
        internal string MessageJp { get; set; }

        [Preserve]
        internal string MessageEn { get; set; }

        [Preserve]
        internal string Url { get; set; }

        [Preserve]
        internal DateTimeOffset Expires { get; set; }

        [Preserve]
        internal bool KeepNotifying { get; set; }

        [Preserve]
        public UpdateInfoNotificationObject() { }

        internal UpdateInfoNotificationObject(UpdateInfoNotificationData data)
        {
            Id = data.Id;
            VersionCode = data.VersionCode;
            Severity = data.Severity;
            MessageJp = data.MessageJp;
            MessageEn = data.MessageEn;
            Url = data.Url;
            Expires = data.Expires;
            KeepNotifying = data.KeepNotifying;
        }

        internal UpdateInfoNotificationData ToUpdateInfoNotificationData()
        {
            return new UpdateInfoNotificationData
            {
                Id = Id,
                VersionCode = VersionCode,
                Severity = Severity,
                MessageJp = MessageJp,
                MessageEn = MessageEn,
                Url = Url,
                Expires = Expires,
                KeepNotifying = KeepNotifying,
            };
        }
    }
}
