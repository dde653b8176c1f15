using System.Threading.Tasks;
using Prism.Navigation;
using BelriVo.Core.Data;
using Reactive.Bindings;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// IMAP通信モデルアカウント作成のページモデルのインターフェースです。
    /// </summary>
    public interface IImapAccountCreatePageModel
    {
        /// <summary>
        /// アカウントを生成して保存。
        /// </summary>
        /// <param name="account">アカウント情報。</param>
        /// <returns>生成した、アカウント情報。</returns>
        Task<IAccount> CreateAccount(IAccount account);

        /// <summary>
        /// 入力・編集されたアカウントを保存。
        /// </summary>
        /// <param name="account">アカウント情報。</param>
        /// <returns>プロパティの更新をしたアカウント情報。</returns>
        Task<IAccount> UpdateAccount(EditableAccount account);

        /// <summary>
        /// IMAPアカウント情報。
        /// </summary>
        /// <returns>IMAPアカウント情報。</returns>
        Task<IAccount> GetImapAccount();

        /// <summary>
        /// IMAPアカウントのメール保存フォルダアーカイブ日数情報を保存。
        /// </summary>
        Task SetMimapAccountArchive();
    }
}
