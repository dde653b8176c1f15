using System;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// エンドユーザーライセンス使用許諾書画面ページモデルのインターフェース。
    /// </summary>
    public interface IEulaPageModel : IAgreePageModel, IDisposable
    {
        /// <summary>
        /// 正常に動作をしていると判断できる処理を行った後に実行する処理。
        /// </summary>
        /// <returns>エンドユーザーライセンス使用許諾書の同意済みバージョンの更新処理を行うタスク。</returns>
        Task UpdateEulaAgreedVersionCodeAsync();
    }
}
