using System;
using System.Threading.Tasks;
using Reactive.Bindings;
using Xamarin.Forms;
using BelriVo.Core.UI.Models.Setting;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// アカウント設定ユースケースのページモデルインターフェースです。
    /// </summary>
    public interface IAccountSettingsPageModel : IDisposable
    {
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns>初期化を行った結果を返すタスク。</returns>
        Task Initialize();

        /// <summary>
        /// アカウント無しで完了の実行コマンド。
        /// </summary>
        Command CompletionWithoutAccountCommand { get; set; }

        /// <summary>
        /// 現在の保存済みアカウントドメインの受信リクエストを許可できるかどうか。
        /// </summary>
        /// <returns>アカウントを追加する事ができるかどうか。</returns>
        Task<bool> CanAddMoreAccount();

        /// <summary>
        /// 現在の保存済みアカウントの受信リクエストを許可できるかどうか。
        /// </summary>
        /// <returns>アカウントを追加する事ができるかどうか。</returns>
        Task<bool> CanAddAccountAsync();

        /// <summary>
        /// アカウント設定シートのコレクション。
        /// </summary>
        ReactiveCollection<SettingGroupModel> SettingGroups { get; }

    }
}
