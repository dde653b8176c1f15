using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    /// <summary>
    /// The common update data as the server sends it.
    /// </summary>
    public class ResponseJsonInformationObject : IResponseJsonInformationObject
    {
        public int Status { get; set; }

        public List<ResponseJsonInfoAddressObject> InfoAddresses { get; set; } = new List<ResponseJsonInfoAddressObject>();

        public List<ResponseJsonProfileIconObject> ProfileIcons { get; set; } = new List<ResponseJsonProfileIconObject>();

        public int PollingPeriod { get; set; }

        public int ResponseVersion { get; set; }

        public IList<string> GetInfoAddresses()
        {
            return InfoAddresses.Select(arg => arg.Address).ToList();
        }

        public List<IDefinedProfileIcon> GetDefinedProfileIcons()
        {
            return ProfileIcons.Select(arg => (IDefinedProfileIcon)new LocalDefinedProfileIcon(new DefinedProfileIconData
            {
                Address = arg.Address,
                ServerUrl = arg.Url,
                LastModified = arg.LastModified
            })).ToList();
        }
    }

    /// <summary>
    /// The update data for one device model and version as the server sends it.
    /// </summary>
    public class ResponseJsonInformationForEachDeviceObject : IResponseJsonInformationForEachDeviceObject
    {
        public int Status { get; set; }

        public int ResponseVersion { get; set; }

        public int Time { get; set; }

        public string Unit { get; set; }

        public List<ResponseJsonNotificationObject> Notifications { get; set; } = new List<ResponseJsonNotificationObject>();

        IList<IResponseJsonNotificationObject> IResponseJsonInformationForEachDeviceObject.ListNotifications =>
            Notifications.Cast<IResponseJsonNotificationObject>().ToList();

        public IUpdateInformation ToUpdateInformation()
        {
            return new LocalUpdateInformation(new UpdateInformationData
            {
                Status = Status,
                ResponseVersion = ResponseVersion,
                Time = Time,
                Unit = Unit,
                Notifications = Notifications.Select(arg => arg.ToUpdateInfoNotification().ToUpdateInfoNotificationData()).ToList()
            });
        }
    }

    public class ResponseJsonNotificationObject : IResponseJsonNotificationObject
    {
        public int Id { get; set; }

        public int VersionCode { get; set; }

        public int Severity { get; set; }

        public string Messagejp { get; set; }

        public string Messageen { get; set; }

        public string Url { get; set; }

        public string Expires { get; set; }

        public bool KeepNotifying { get; set; }

        /// <summary>
        /// An expiry that does not parse counts as already past.
        /// </summary>
        public IUpdateInfoNotification ToUpdateInfoNotification()
        {
            return new LocalUpdateInfoNotification(new UpdateInfoNotificationData
            {
                Id = Id,
                VersionCode = VersionCode,
                Severity = Severity,
                MessageJp = Messagejp,
                MessageEn = Messageen,
                Url = Url,
                Expires = System.DateTimeOffset.TryParse(Expires, out var expires) ? expires : System.DateTimeOffset.MinValue,
                KeepNotifying = KeepNotifying
            });
        }
    }
}
