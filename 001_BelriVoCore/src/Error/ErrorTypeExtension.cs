namespace BelriVo.Core.Error
{
    /// <summary>
    /// ErrorType の拡張メソッド
    /// </summary>
    internal static class ErrorTypeExtension
    {
        /// <summary>
        /// ErrorType の数値を取得する
        /// </summary>
        /// <param name="type">エラーの種類</param>
        /// <returns>エラーの種類の数値</returns>
        public static int GetValue(this ErrorType type)
        {
            // This returns the underlying enum number. BaseErrorData uses it as the leading digits
            // of the error code.
            return (int)type;
        }
    }
}
