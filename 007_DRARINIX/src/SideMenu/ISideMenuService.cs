using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core;
using Task = System.Threading.Tasks.Task;

namespace DRARINIX.SideMenu
{
    /// <summary>
    /// サイドメニュー設定情報を管理するインターフェースです。
    /// </summary>
    public interface ISideMenuService
    {
        /// <summary>
        /// サイドメニューが閉じた時に発行されるイベントです。
        /// </summary>
        Action SideMenuClosed { get; set; }

        /// <summary>
        /// サーバーからサイドメニューの項目一覧を読み込みます。
        /// </summary>
        Task<IList<ISideMenuItem>> LoadListAsync();

        /// <summary>
        /// サーバーから未読通知情報を読み込みます。
        /// </summary>
        Task<int> LoadUnreadNotificationAsync();

        /// <summary>
        /// 解析情報を送信します。
        /// </summary>
        void SendAnalytics();

        /// <summary>
        /// サイドメニューを開いた解析情報を送信します。
        /// </summary>
        void TrackSideMenuOpenedEvent();

        /// <summary>
        /// サイドメニューICONB相当アプリの起動を行います。
        /// </summary>
        /// <param name="item">サイドメニューの項目。</param>
        /// <returns>ICONB相当アプリで記事のURLが開けなかったときに開く外部ブラウザ用項目。使わない場合はnull。</returns>
        ISideMenuItem LaunchApp(ISideMenuItem item);

        /// <summary>
        /// サイドメニューのアプリにパーソナライズされた広告を配信するための設定を行います。
        /// </summary>
        Task AllowEmittingAdId();

        /// <summary>
        /// 紹介ページのURLを取得します。
        /// </summary>
        string GetIntroductionUrl();

        /// <summary>
        /// 自動設定アプリ起動時のオペレーションガイドのURLを取得します。
        /// </summary>
        string GetOperationGuideUrl();

        /// <summary>
        /// よくある質問ページのURLを取得します。
        /// </summary>
        string GetFaqUrl();

        /// <summary>
        /// 最新アプリをダウンロードするページのURLを取得します。
        /// </summary>
        string GetLatestAppUrl();

        /// <summary>
        /// サイドメニュー閉じたときに行う処理用のキーを取得します。
        /// </summary>
        string GetLastUnreadNotificationPropertyKey();

        /// <summary>
        /// サイドメニューが閉じたときの未読メール更新処理を行います。
        /// </summary>
        void LoadUnreadNotificationOnClose();

        /// <summary>
        /// EULAページのURLを取得します。
        /// </summary>
        string GetEulaUrl(AccountManager accountManager);

        /// <summary>
        /// マイページのURLを取得します。
        /// </summary>
        string GetMyPageUrl();
    }
}
