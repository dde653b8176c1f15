using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models.Data;
using Realms;

namespace BelriVo.Core.Data.Models.Objects
{
    /// <summary>
    /// The update information last fetched; the notices are owned by it and removed with it.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class UpdateInformationObject : RealmObject
    {
        [Preserve]
        internal int Status { get; set; }

        [Preserve]
        internal int ResponseVersion { get; set; }

        [Preserve]
        internal int Time { get; set; }

        [Preserve]
        internal string Unit { get; set; }

        [Preserve]
        internal IList<UpdateInfoNotificationObject> Notifications { get; }

        [Preserve]
        public UpdateInformationObject() { }

        /// <summary>
        /// Fills the Notifications list directly, which works only while the object is unmanaged.
        /// </summary>
        internal UpdateInformationObject(UpdateInformationData data)
        {
            Status = data.Status;
            ResponseVersion = data.ResponseVersion;
            Time = data.Time;
            Unit = data.Unit;
            foreach (var notification in data.Notifications ?? new List<UpdateInfoNotificationData>())
            {
                Notifications.Add(new UpdateInfoNotificationObject(notification));
            }
        }

        internal UpdateInformationData ToUpdateInformationData()
        {
            return new UpdateInformationData
            {
                Status = Status,
                ResponseVersion = ResponseVersion,
                Time = Time,
                Unit = Unit,
                Notifications = Notifications.Select(arg => arg.ToUpdateInfoNotificationData()).ToList(),
            };
        }

        internal void RemoveFromRealm(RealmWrapper realm)
        {
            foreach (var notification in Notifications.ToList())
            {
                realm.Remove(notification);
            }
            realm.Remove(this);
        }
    }
}
