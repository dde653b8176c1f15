/*
 * Base for mail setting services: subclasses start the different setting flows, and results are
 * reported through one Prism event aggregator. The aggregator is static, so a subscriber
 * registered through any instance receives results published through every other instance.
 */
using System;
using Prism.Events;
using BelriVo.Core;

namespace DRARINIX.Provisioning
{
    /// <summary>
    /// プロビジョニング抽象化クラス
    /// </summary>
    public abstract class MimapSettingServiceBase: IMimapSettingService
    {
        static readonly EventAggregator _events = new EventAggregator();

        /// <summary>
        /// プロビジョニング設定を開始する
        /// </summary>
        public abstract void StartProvSetting();

        /// <summary>
        /// メール再設定を開始する
        /// </summary>
        public abstract void StartOtherSetting();

        /// <summary>
        /// メールかんたん設定を開始する
        /// </summary> 
        public abstract void StartOnetouchSetting(string address);

        /// <summary>
        /// イベントを購読する
        /// </summary>
        /// <param name="action">結果を通知するメソッド</param>
        /// <returns>購読トークン</returns>
        public SubscriptionToken Subscribe(Action<MimapSettingEventValues> action)
        {
            // Subscribe and NotifyResult take the same lock on the static aggregator, so a
            // subscription and a publish never overlap.
            lock (_events)
            {
                return _events.GetEvent<MimapSettingEvent>().Subscribe(action);
            }
        }

        /// <summary>
        /// 設定が終了したことを通知する
        /// </summary>
        /// <param name="type">処理結果</param>
        /// <param name="account">成功したときの新規アカウント</param>
        public void NotifyResult(MimapSettingEventType type, IAccount account = null)
        {
            lock (_events)
            {
                var val = new MimapSettingEventValues()
                {
                    Type = type,
                    Account = account,
                };
                _events.GetEvent<MimapSettingEvent>().Publish(val);
            }
        }
    }
}
