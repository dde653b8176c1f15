using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// 利用者フォルダ生成機能を提供するモデルへのロジックを提供する機能のインターフェース。
    /// </summary>
    public interface IFolderCreationModelHelper
    {
        /// <summary>
        /// 指定されたアカウント、フォルダ名にて利用者フォルダを生成します。
        /// </summary>
        /// <param name="account">利用者フォルダを生成するアカウント。</param>
        /// <param name="folderName">生成する利用者フォルダ名。</param>
        /// <returns>生成された利用者フォルダ情報とエラーメッセージ。</returns>
        Task<(IFolder folder, string errMsg)> CreateUserFolderAsync(IAccount account, string folderName);
    }
}
