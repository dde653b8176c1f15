/*
 * Builds an error value from an error type, a level, a tail code of up to four digits and an
 * optional exception. The constructor rejects out-of-range type or tail values with
 * InvalidErrorDataException. GetErrorCode joins the type's digits with the zero-padded tail into
 * one integer. IsSameErrorData compares two errors by that integer alone, so level and exception
 * play no part in equality.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Logging;

namespace BelriVo.Core.Error
{
    /// <summary>
    /// 指定したErrorCodeの指定が間違っている場合の例外
    /// </summary>
    public class InvalidErrorDataException : Exception
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="msg">エラーメッセージ</param>
        public InvalidErrorDataException(string msg) : base(" InvalidErrorDataException : " + msg)
        {
        }
    }
    
    /// <summary>
    /// エラーの情報を提供する構造体
    /// </summary>
    public class BaseErrorData : IErrorData
    {
        #region プロパティ
        /// <summary>
        /// エラーの種類を取得する
        /// </summary>
        public ErrorType ErrorType { get; private set; }
        /// <summary>
        /// エラーのレベルを取得する
        /// </summary>
        public ErrorLevel ErrorLevel { get; private set; }

        /// <summary>
        /// 例外情報を取得する
        /// </summary>
        public Exception Exception { get; private set; }
        #endregion
        /// <summary>
        /// The type value must fit in two digits, so it must be below 100.
        /// </summary>
        private static readonly int MAX_TYPE_DIGIT = 2;
        /// <summary>
        /// The tail code must fit in four digits, so it must be below 10000.
        /// </summary>
        private static readonly int MAX_TAIL_CODE_DIGIT = 4;

        private int _errorTailCode;

        /// <summary>
        /// 各エラータイプとエラーレベル、下4桁のコードを与えて構造体を生成する
        /// </summary>
        /// <param name="type">エラーの種類</param>
        /// <param name="level">エラーのレベル</param>
        /// <param name="tailCode">エラーコードの下4桁</param>
        /// <param name="e">例外情報</param>
        public BaseErrorData(ErrorType type , ErrorLevel level , int tailCode , Exception e)
        {
            // All fields are assigned before validation because IsValidErrorCode reads ErrorType
            // and _errorTailCode from the instance.
            ErrorType = type;
            ErrorLevel = level;
            _errorTailCode = tailCode;
            Exception = e;
            
            // Only the type value and the tail code are checked; the level appears in the message
            // but is not validated.
            if (!IsValidErrorCode())
            {
                throw new InvalidErrorDataException(string.Format("Invalid ErrorCodeTail is set! level is {0}, tailCode is {1}", level , tailCode));
            }
            
        }
       
        /// <summary>
        /// エラーの種類と下4桁のコードからエラーコードを取得する
        /// </summary>
        /// <returns>エラーコード</returns>
        public int GetErrorCode()
        {
            // The type contributes its plain digits with no padding. For example, type 12 with
            // tail 34 gives "12" + "0034", which is 120034; type 3 with tail 5 gives 30005.
            string typeCode = ErrorType.GetValue().ToString();
            string tailCode = string.Format("{0:0000}", _errorTailCode);
            int errorCode = Convert.ToInt32(typeCode + tailCode);
            return errorCode;
        }

        /// <summary>
        /// 指定したエラー情報と同じエラーコードかどうかを判定する
        /// </summary>
        /// <param name="targetErrorData">比較対象のエラー情報</param>
        /// <returns>同じエラーコードであれば true</returns>
        public bool IsSameErrorData(IErrorData targetErrorData)
        {
            // A null target never matches.
            if (targetErrorData == null)
            {
                return false;
            }

            // Two errors with the same type and tail but different levels or exceptions still
            // count as the same.
            int targetErrorCode = targetErrorData.GetErrorCode();
            int errorCode = GetErrorCode();
            return errorCode == targetErrorCode;
        }

        /// <summary>
        /// エラーコードの桁数が正しいかどうかを判定する
        /// </summary>
        /// <returns>正しければ true</returns>
        private bool IsValidErrorCode()
        {
            // Only upper bounds are checked, against 100 for the type and 10000 for the tail.
            if (ErrorType.GetValue() >= CreateSizeFromLength(MAX_TYPE_DIGIT) ||
                _errorTailCode >= CreateSizeFromLength(MAX_TAIL_CODE_DIGIT))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 指定した桁数を超える最小の値を返す
        /// </summary>
        /// <param name="size">桁数</param>
        /// <returns>10 の size 乗</returns>
        private int CreateSizeFromLength(int size)
        {
            // Builds "1" followed by size zeros and parses it, so size 2 gives "100" and size 4
            // gives "10000".
            return int.Parse("1".PadRight(size + 1, '0'));
        }

        /// <summary>
        /// 必要に応じてエラー情報を送信する
        /// </summary>
        /// <returns>完了したタスク</returns>
        public Task SendErrorDataIfNeededAsync()
        {
            // Completes at once without sending anything.
            return Task.CompletedTask;
        }
    }
}
