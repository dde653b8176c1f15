using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// The update information last fetched: the next fetch interval (Time in Unit) and the notices.
    /// </summary>
    public class UpdateInformationData
    {
        public int Status { get; set; }

        public int ResponseVersion { get; set; }

        public int Time { get; set; }

        public string Unit { get; set; }

        public List<UpdateInfoNotificationData> Notifications { get; set; } = new List<UpdateInfoNotificationData>();
    }
}
