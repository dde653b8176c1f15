/*
 * Wraps a data-layer device information record and exposes its phone number and subscriber
 * identifier as read-only properties. ToDeviceInformationContainer returns the same record the
 * constructor received, so property reads and the hand-back to the data layer use one shared
 * object.
 */
using Data = BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// 端末情報入れ物だよデータベースだよ。
    /// </summary>
    public class LocalDeviceInformationContainer : IDeviceInformationContainer
    {
        /// <summary>
        /// Readonly, so the wrapper stays bound to the record it was created with.
        /// </summary>
        private readonly Data.DeviceInformationContainer _container;

        /// <summary>
        /// 電話番号。
        /// </summary>
        public string Line1Number
        {
            get
            {
                return _container.Line1Number;
            }
        }

        /// <summary>
        /// 電話加入者識別番号。
        /// </summary>
        public string SubscriberId
        {
            get
            {
                return _container.SubscriberId;
            }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="container">端末情報入れ物だよデータベースだよ。</param>
        internal LocalDeviceInformationContainer(Data.DeviceInformationContainer container)
        {
            // Internal, so only code in this assembly can create the wrapper; a null record is
            // stored as given and throws on the first property read.
            _container = container;
        }

        /// <summary>
        /// 端末情報入れ物だよデータベースだよを返すよ。
        /// </summary>
        /// <returns>端末情報入れ物だよデータベースだよ。</returns>
        public Data.DeviceInformationContainer ToDeviceInformationContainer()
        {
            // Returns the stored reference itself, not a copy made here.
            return _container;
        }
    }
}
