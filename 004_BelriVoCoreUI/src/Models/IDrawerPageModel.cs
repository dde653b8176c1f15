using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// ドロアーのページモデルのインターフェースです。
    /// </summary>
    public interface IDrawerPageModel : IDisposable
    {
        /// <summary>
        /// ドロアーメニュー情報グループ情報のコレクション。
        /// </summary>
        ObservableCollection<DrawerItemGroupModel> DrawerItems { get; }

        /// <summary>
        /// 非同期の初期化処理を行います。
        /// </summary>
        /// <returns>初期処理完了を示すタスク。</returns>
        Task InitializeAsync();

        /// <summary>
        /// ドロアーメニューの表示状態が変更された状態を反映します。
        /// </summary>
        /// <param name="isPresented">メニューの表示状態。</param>
        void OnPresentedChanged(bool isPresented);

        /// <summary>
        /// ドロアーメニューのアイテムを再取得します。
        /// </summary>
        /// <returns>更新完了を示すタスク。</returns>
        Task ReloadDrawerItems();

        /// <summary>
        /// 受信したメールをフォルダに振り分けます。
        /// </summary>
        /// <param name="token">Cancellation token.</param>
        /// <returns>振り分け完了を示すタスク。</returns>
        Task DistributeMessagesAsync(CancellationToken token);

        /// <summary>
        /// ドロアー、ドロアーメニューグループの最新の未読件数に反映します。
        /// </summary>
        /// <param name="id">ドロアーアイテムのID。</param>
        /// <param name="count">未読件数。</param>
        void UpdateNotificationCount(string id, int count);
    }
}
