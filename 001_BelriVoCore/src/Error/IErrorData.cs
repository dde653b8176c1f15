using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Error
{
    /// <summary>
    /// ErrorData の　仕様
    /// </summary>
    public interface IErrorData
    {
        /// <summary>
        /// エラーのタイプ
        /// </summary>
        ErrorType ErrorType { get; }

        /// <summary>
        /// エラーのレベル
        /// </summary>
        ErrorLevel ErrorLevel { get; }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        int GetErrorCode();

        /// <summary>
        /// 例外
        /// </summary>
        Exception Exception { get;}

        /// <summary>
        /// 必要な場合にエラーデータを送信する
        /// </summary>
        Task SendErrorDataIfNeededAsync();

        /// <summary>
        /// 同じエラーデータかどうか
        /// </summary>
        /// <param name="targetErrorData">チェック対象のエラーデータ</param>
        bool IsSameErrorData(IErrorData targetErrorData);
    }
}
