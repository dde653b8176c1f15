using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 端末に関する情報
    /// </summary>
    public interface IDeviceInformation
    {
        /// <summary>
        /// 端末の電話番号
        /// </summary>
        string Line1Number { get; }

        /// <summary>
        /// 端末の加入者ID
        /// </summary>
        string SubscriberId { get; }

        /// <summary>
        /// Model to Data
        /// </summary>
        DeviceInformationData ToDeviceInformationData();
    }
}
