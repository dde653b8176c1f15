using System.Threading.Tasks;
using BelriVo.Core.Behavior;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// 利用統情報取得確認ページモデルのインターフェース。
    /// </summary>
    public interface IAnalyticsPageModel : IAgreePageModel
    {
        /// <summary>
        /// 利用状況の分析に同意したときの処理。
        /// </summary>
        /// <returns>利用状況の分析への同意を送った処理を実行するタスク。</returns>
        Task AnalyticsAgreed();

        /// <summary>
        /// 利用状況の分析に同意しないときの処理。
        /// </summary>      
        /// <returns>利用状況の分析への不同意を送った処理を実行するタスク。</returns>
       Task AnalyticsDisagreed();
    }
}
