/*
 * Platform contract for the battery optimization exemption. It opens the exemption settings from
 * inside or from outside the app, supplies the texts for the outside-app alert and for a prompting
 * notification, shows that notification, and reports whether the app is currently exempt.
 * Listeners register through a Prism subscription that takes a bool.
 */
using System;
using Prism.Events;

namespace BelriVo.Core.Common.Settings
{
    public interface IIgnoringBatteryOptimizations
    {
        /// <summary>
        /// バッテリー最適化をしない設定への遷移
        /// </summary>
        void ShowIgnoringBatteryOptimizations();

        /// <summary>
        /// アプリ外からバッテリー最適化をしない設定への遷移
        /// </summary>
        void ShowIgnoringBatteryOptimizationsFromOutside();

        /// <summary>
        /// アプリ外からバッテリー最適化をしない設定への遷移を促すアラートのタイトル文言の取得
        /// </summary>
        string GetIgnoringBatteryOptimizationsFromOutsideAlertTitle();

        /// <summary>
        /// アプリ外からバッテリー最適化をしない設定への遷移を促すアラートの文言の取得
        /// </summary>
        string GetIgnoringBatteryOptimizationsFromOutsideAlertMessage();

        /// <summary>
        /// バッグラウンド処理を許可するための通知の表示
        /// </summary>
        void ShowIgnoringBatteryOptimizationsNotification();

        /// <summary>
        /// バッグラウンド処理を許可するための通知のタイトル文言の取得
        /// </summary>
        string GetIgnoringBatteryOptimizationsNotificationTitle();

        /// <summary>
        /// バッグラウンド処理を許可するための通知のメッセージ部分の取得
        /// </summary>
        string GetIgnoringBatteryOptimizationsNotificationMessage();

        /// <summary>
        /// Registers a listener that takes a bool; the returned Prism token identifies the
        /// subscription.
        /// </summary>
        SubscriptionToken Subscribe(Action<bool> action);

        /// <summary>
        /// Accepts a bool result, the same type that Subscribe listeners take.
        /// </summary>
        void FinishActivity(bool result);

        /// <summary>
        /// バッテリー最適化が無効化されているかを判定する
        /// </summary>
        bool IsIgnoringBatteryOptimizations();
    }
}
