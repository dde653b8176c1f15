using System;
using System.Threading.Tasks;
using Reactive.Bindings;

namespace DRARINIX.Models
{
    /// <summary>個別通知設定ページのモデルを表すインターフェースです。</summary>
    public interface IDrarinixIndividualNotificationSettingPageModel : IDisposable
    {
        /// <summary>ページの初期化処理を行います。</summary>
        Task Initialize();

        /// <summary>個別通知アイテムを削除します。</summary>
        /// <param name="item">個別通知アイテム。</param>
        void DeleteSetting(IndividualItemModel item);
        
        /// <summary>
        /// システム通知設定画面に遷移します
        /// </summary>
        void TransitToSystemNotificationSetting(IndividualItemModel item);

        /// <summary>個別通知アイテムの一覧を取得します。</summary>
        ReactiveCollection<IndividualItemModel> IndividualItems { get; }
    }
}
