using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Reactive.Bindings;
using BelriVo.Core.DataStore;
using Prism.Services;

namespace BelriVo.Core.UI.Debug.Models
{
    /// <summary>
    /// Debug Receive Message Pageのページモデルインターフェースです。
    /// </summary>
    public interface IDebugReceiveMessagePageModel : IDisposable
    {
        /// <summary>
        /// データストアイベントログ情報のコレクションを取得します。
        /// </summary>
        ObservableCollection<DebugDataStoreEventLogItemModel> Items { get; }

        /// <summary>
        /// 期間開始日。
        /// </summary>
        ReactiveProperty<DateTime> PeriodStartDate { get; }

        /// <summary>
        /// 期間開始時刻。
        /// </summary>
        ReactiveProperty<TimeSpan> PeriodStartTime { get; }

        /// <summary>
        /// 期間終了日付が含まれる場合は期間終了日付。
        /// 期間終了日付が含まれない場合は日付の最小値。
        /// </summary>
        ReactiveProperty<DateTime> PeriodEndDate { get; }

        /// <summary>
        /// 期間終了時刻。
        /// </summary>
        ReactiveProperty<TimeSpan> PeriodEndTime { get; }

        /// <summary>
        /// 選択されたアカウント。
        /// </summary>
        ReactiveProperty<string> Account { get; }

        /// <summary>
        /// 選択されたフォルダ。
        /// </summary>
        ReactiveProperty<string> Folder { get; }

        /// <summary>
        /// ページモデルの初期化を行います。
        /// </summary>
        /// <param name="dataStore">共通データストア。</param>
        /// <returns>ページモデルの初期化を行った結果を返すタスク。</returns>
        Task Initialize(CommonDataStore dataStore);

        /// <summary>
        /// アカウントの選択画面へ遷移します。
        /// </summary>
        /// <param name="dialogService">ダイアログサービス。</param>
        /// <returns>遷移できたかどうかを返すタスク。</returns>
        Task SelectAccount(IPageDialogService dialogService);

        /// <summary>
        /// フォルダの選択画面へ遷移します。
        /// </summary>
        /// <param name="dialogService">ダイアログサービス。</param>
        /// <returns>遷移できたかどうかを返すタスク。</returns>
        Task SelectFolder(IPageDialogService dialogService);

        /// <summary>
        /// 選択されたフォルダに含まれるメールを削除します。
        /// </summary>
        /// <returns>削除できたかどうかを返すタスク。</returns>
        Task DeleteMessagesInFolder();

        /// <summary>
        /// 期間開始日と期間終了日のタイムを初期化します。
        /// </summary>
        void ResetTime();

        /// <summary>
        /// 期間開始日の時刻を、端末時刻となるように設定します。
        /// </summary>
        void SetPeriodStartCurrentTime();

        /// <summary>
        /// 期間終了日の時刻を、端末時刻となるように設定します。
        /// </summary>
        void SetPeriodEndCurrentTime();

        /// <summary>
        /// 手動メール受信処理を開始します。
        /// </summary>
        void ReceiveMessage();

        /// <summary>
        /// データストアイベント発行情報をクリアします。
        /// </summary>
        void ClearDataStoreEventLog();

        /// <summary>
        /// 一覧情報データストアイベントをサブスクリプションします。
        /// </summary>
        void OnSubscribe();

        /// <summary>
        /// 一覧情報データストアイベントをサブスクリプションを解除します。
        /// </summary>
        void OnUnsubscribe();
    }
}
