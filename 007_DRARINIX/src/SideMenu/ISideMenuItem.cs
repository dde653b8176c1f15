using System;
using System.Collections.Generic;

namespace DRARINIX.SideMenu
{
    /// <summary>
    /// サイドメニュー項目の内容を定義するインターフェースです。
    /// </summary>
    public interface ISideMenuItem : IDisposable
    {
        /// <summary>
        /// アプリ名を取得します。
        /// </summary>
        string AppName { get; }

        /// <summary>
        /// カテゴリ名を取得します。
        /// </summary>
        string CategoryName { get; }

        /// <summary>
        /// ダークモード用のアイコンURLを取得します。
        /// </summary>
        string DarkIconUrl { get; }

        /// <summary>
        /// 識別子を取得します。
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 直近の通知の識別子を取得します。
        /// </summary>
        string LastNotificationId { get; }

        /// <summary>
        /// ライトモード用のアイコンURLを取得します。
        /// </summary>
        string LightIconUrl { get; }

        /// <summary>
        /// 未読通知のメッセージリストを取得します。
        /// </summary>
        /// <remarks>未読通知のメッセージがない場合はリストは空になります。</remarks>
        IList<string> NotificationTextList { get; }

        /// <summary>
        /// サービス名を取得します。
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// リンク先URLを取得します。
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// 代替リンク先URLを取得します。
        /// </summary>
        string TargetUrlFallback { get; }

        /// <summary>
        /// 未読通知の件数を取得します。
        /// </summary>
        int UnreadNotificationCount { get; }

        /// <summary>
        /// サーバーから取得したサイドメニューの項目のデータを取得します。
        /// </summary>
        object Implementation { get; }
    }
}
