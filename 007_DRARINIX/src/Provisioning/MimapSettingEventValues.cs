using BelriVo.Core;
using System;


namespace DRARINIX.Provisioning
{
    /// <summary>
    /// 設定結果通知時に送られる情報
    /// </summary>
    public struct MimapSettingEventValues
    {
        /// <summary>
        /// 処理結果
        /// </summary>
        public MimapSettingEventType Type { get; internal set; }

        /// <summary>
        /// 成功したときの新規アカウント
        /// </summary>
        public IAccount Account { get; internal set; }
    }
}
