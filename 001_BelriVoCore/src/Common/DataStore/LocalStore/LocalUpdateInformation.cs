/*
 * Exposes stored update information through IUpdateInformation, wraps each of its notifications,
 * and converts its time value to milliseconds according to its unit.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    /// <summary>
    /// Local implementation of IUpdateInformation.
    /// </summary>
    public class LocalUpdateInformation : IUpdateInformation
    {
        public int Status => _updateInformationData.Status;

        public int ResponseVersion => _updateInformationData.ResponseVersion;

        public int Time => _updateInformationData.Time;

        public string Unit => _updateInformationData.Unit;
        
        /// <summary>
        /// A new list of new wrappers is built on every read, so two reads never return the same
        /// list object.
        /// </summary>
        public List<IUpdateInfoNotification> Notifications => _updateInformationData.Notifications
            .Select(arg => new LocalUpdateInfoNotification(arg)).Cast<IUpdateInfoNotification>().ToList();

        private UpdateInformationData _updateInformationData { get; set; }

        public LocalUpdateInformation(UpdateInformationData data) {
            _updateInformationData = data;
        }

        public long GetTimeInMilliseconds()
        {
            var unit = this.Unit ?? "";
            // Only "s" and "m" are recognized; any other unit, including null or empty, counts as
            // hours. Time 5 with "m" gives 5*60*1000 = 300000, and with null it gives 18000000.
            // The long literals make each product a long, so a large int Time does not overflow.
            switch (unit)
            {
                case "s":
                    return this.Time * 1000L;
                case "m":
                    return this.Time * 60L * 1000L;
                default:
                    return this.Time * 60L * 60L * 1000L;
            }
        }

        public UpdateInformationData ToUpdateInformationData()
        {
            return _updateInformationData;
        }
    }
}
