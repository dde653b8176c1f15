using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 端末情報のContainer
    /// </summary>
    public interface IDeviceInformationContainer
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
        /// Turns the container into the data form used to update device information.
        /// </summary>
        DeviceInformationContainer ToDeviceInformationContainer();
    }
}
