using System.Threading.Tasks;
using Reactive.Bindings;
using BelriVo.Core.DataStore;
using Prism.Services;

namespace BelriVo.Core.UI.Debug.Models
{
    /// <summary>
    /// デバッグ用ダミーメール生成ページModelのインターフェースです。
    /// </summary>
    public interface IDebugDummyMessagePageModel
    {
        /// <summary>
        /// ページモデルの初期化を行います。
        /// </summary>
        /// <param name="dataStore">共通データストア。</param>
        /// <returns>ページモデルの初期化を行った結果を返すタスク。</returns>
        Task Initialize(CommonDataStore dataStore);

        /// <summary>
        /// 選択されたアカウント。
        /// </summary>
        ReactiveProperty<string> Account { get; }

        /// <summary>
        /// 選択されたフォルダ。
        /// </summary>
        ReactiveProperty<string> Folder { get; }

        /// <summary>
        /// ダミーメール数。
        /// </summary>
        ReactiveProperty<int> Count { get; }

        /// <summary>
        /// ダミーメール本文。
        /// </summary>
        ReactiveProperty<string> Body { get; }

        /// <summary>
        /// ダミーメール本文の反復数。
        /// </summary>
        ReactiveProperty<int> BodyRepeat { get; }

        /// <summary>
        /// ダミーメールのメール本文のフォーマット。
        /// trueはHTML形式、falseはプレーンテキスト形式。
        /// </summary>
        ReactiveProperty<bool> IsHtml { get; }

        /// <summary>
        /// ダミーメール送信元アドレスのランダム有無。
        /// </summary>
        ReactiveProperty<bool> RandomFrom { get; }

        /// <summary>
        /// リモートフォルダへの同期有無。
        /// </summary>
        ReactiveProperty<bool> SyncRemote { get; }

        /// <summary>
        /// ダミーメールを作成して、メール一覧に追加して保存します。
        /// </summary>
        void AddDummyMessage();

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
    }
}
