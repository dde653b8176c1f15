using System;
using Reactive.Bindings;
using System.Threading.Tasks;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// アカウント情報画面ページモデルのインターフェース。
    /// </summary>
    public interface IAccountDetailsPageModel : IDisposable
    {
        /// <summary>
        /// アカウント情報のコレクション。
        /// </summary>
        ReactiveCollection<SettingItemModel> Items { get; }

        /// <summary>
        /// 指定されたアカウントが編集可能かどうか。
        /// </summary>
        ReactiveProperty<bool> IsEditableAccount { get; }

        /// <summary>
        /// アカウント情報画面として表示するアカウントのメールアドレス。
        /// </summary>
        ReactiveProperty<string> AccountAddress { get; }

        /// <summary>
        /// アカウントを削除できるかどうか。
        /// </summary>
        ReactiveProperty<bool> IsEnableDeleteAccount { get; }

        /// <summary>
        /// 認証状態を確認中かどうか。
        /// </summary>
        ReactiveProperty<bool> IsRefreshing { get; }

        /// <summary>
        /// 初期化処理。
        /// </summary>
        /// <param name="account">対象アカウント。</param>
        Task Init(IAccount account);

        /// <summary>
        /// アカウントの削除処理。
        /// </summary>
        /// <returns>処理結果。</returns>
        Task<IRemoveAccountResult> RemoveCurentAccountAsync();
    }
}
