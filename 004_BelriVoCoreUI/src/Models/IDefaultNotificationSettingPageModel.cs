using System;
using System.Threading.Tasks;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// デフォルト通知設定画面ページモデルのインターフェースです。
    /// </summary>
    public interface IDefaultNotificationSettingPageModel : IDisposable
    {
        /// <summary>
        /// 初期化処理。
        /// </summary>
        /// <returns>初期化を行った結果を返すタスク。</returns>
        Task Initialize();

        /// <summary>
        /// デフォルトの通知設定情報のコレクション。
        /// </summary>
        ReactiveCollection<DefaultItemModel> DefaultItems { get; }

        /// <summary>
        /// システム設定画面へ遷移します。
        /// </summary>
        /// <param name="item">通知設定情報。</param>
        void TransitToSystemNotificationSetting(DefaultItemModel item);
    }
}
