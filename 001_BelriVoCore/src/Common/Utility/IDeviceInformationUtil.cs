using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Device and SIM details. Values may be unavailable until the SIM is Ready.
    /// </summary>
    public interface IDeviceInformationUtil
    {
        /// <summary>
        /// モデル名を返します
        /// </summary>
        string GetModelName();

        /// <summary>
        /// モデル名とバージョンを返します。
        /// 問い合わせメールの定型文に使用します
        /// </summary>
        string GetModelAndVersionName();

        /// <summary>
        /// OSバージョンを返します。
        /// サーバに送信して使用します
        /// </summary>
        string GetInternalOsVersion();

        /// <summary>
        /// キャリア名を返します
        /// </summary>
        string GetSubscriberId();

        /// <summary>
        /// 国コードを返します
        /// </summary>
        string GetSimCountryIso();

        /// <summary>
        /// デバイスIDを返します。
        /// </summary>
        string DeviceId { get; }

        /// <summary>
        /// 電話番号を返します。
        /// </summary>
        string GetLine1Number();
        
        /// <summary>
        /// SIMカードの状態を返します
        /// </summary>
        SimState SimState { get; }
        
        /// <summary>
        /// SIMカードの状態が <seealso cref="SimState.Ready"/> になるまで待ち合わせします
        /// </summary>
        Task<bool> AwaitSimStateReady(TimeSpan timeOut = default(TimeSpan));
        
        /// <summary>
        /// アプリがForegroundか判定を行う
        /// </summary>
        /// <returns>true:Foreground, false:Background</returns>
        bool IsUserUnlocked();
    }
}
