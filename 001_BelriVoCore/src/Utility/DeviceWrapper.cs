using System;
using Xamarin.Forms;

namespace BelriVo.Core.Utility
{
    /// <summary>
    /// Xamarin.Forms.Device のラッパークラス。
    /// </summary>
    public class DeviceWrapper : IDeviceWrapper
    {
        /// <summary>
        /// Xamarin.Forms.Device.OpenUri をラップ
        /// </summary>
        /// <param name="uri">Uri.</param>
        public void OpenUri(Uri uri) => Device.OpenUri(uri);
    }
}
