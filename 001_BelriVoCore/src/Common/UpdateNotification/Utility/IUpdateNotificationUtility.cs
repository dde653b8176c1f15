/*
 * Contract for platform-specific update notification inputs: a behavior object that supplies
 * platform data, a hash of the device model information, and the app version code as a string.
 */
using BelriVo.Core.Common.Behavior;

namespace BelriVo.Core.Common.UpdateNotification.Utility
{
    public interface IUpdateNotificationUtility
    {
        /// <summary>
        /// プラットフォームごとに異なるUpdateNotificationに必要な情報を取得する為のBehaviorを取得する
        /// </summary>
        AbstractUpdateInformationBehavior GetUpdateInformationBehavior();

        /// <summary>
        /// 端末情報のハッシュ値を取得
        /// </summary>
        string GetModelHashValue();

        /// <summary>
        /// アプリケーションのバージョンコードを取得
        /// </summary>
        string GetVersionCode();
    }
}
