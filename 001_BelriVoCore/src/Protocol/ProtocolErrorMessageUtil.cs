/*
 * Assembles protocol error texts from resource strings: a base text for an operation, an optional
 * detail placed before or after it, and a numeric code formatted into a trailing resource pattern.
 * AddErrorDetailMessageIfNeeded chooses where the detail goes, and GetErrorCodeText adds the code.
 */
using BelriVo.Core.Resources;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// エラー文言をまとめたクラス
    /// エラー文言は短く、人間が対処できるような文言にする
    /// </summary>
    internal static class ProtocolErrorMessageUtil
    {
        /// <summary>
        /// 理由をメッセージに含める
        /// </summary>
        /// <param name="action">エラーになった処理</param>
        /// <param name="reason">エラーになった理由</param>
        /// <returns>生成したエラーメッセージ</returns>
        internal static string CreateErrorMessageWithReason(
            string action,
            string reason)
        {
            // The reason comes before the action text, the reverse of the order in
            // CreateErrorMessageWithResult.
            return reason + action;
        }

        /// <summary>
        /// 結果をメッセージに含める
        /// </summary>
        /// <param name="action">エラーになった処理</param>
        /// <param name="result">エラーになった結果</param>
        /// <returns>生成したエラーメッセージ</returns>
        internal static string CreateErrorMessageWithResult(
            string action,
            string result)
        {
            return action + result;
        }

        /// <summary>
        /// エラー文言にエラーコードを付ける
        /// </summary>
        /// <param name="message">エラー文言</param>
        /// <param name="code">エラーコード</param>
        /// <returns>生成したエラー文言</returns>
        internal static string GetErrorCodeText(
            string message,
            int code)
        {
            // The resource pattern is appended before formatting, so code fills its {0}. Any
            // braces already in message are also read as format items, and malformed ones make
            // string.Format throw FormatException.
            return string.Format(message + AppCoreResources.ProtocolErrorCodeBase, code);
        }

        /// <summary>
        /// 必要に応じて補足エラー文を追加する
        /// </summary>
        /// <param name="baseErrorMessage">基本となるエラー文</param>
        /// <param name="code">エラーコード</param>
        /// <returns>生成したエラー文</returns>
        internal static string AddErrorDetailMessageIfNeeded(
            string baseErrorMessage,
            ProtocolErrorCodes code)
        {
            string message = baseErrorMessage;
            // A new creator is made on every call, and a null result leaves the base text
            // unchanged.
            AdditionalErrorDetail additionalErrorDetail =
                new AdditionalErrorDetailCreater()
                .GetAdditionalErrorDetailFromCode(code);

            if (additionalErrorDetail != null)
            {
                switch (additionalErrorDetail.ErrorDetailType)
                {
                    // Example: with base text B and detail D, WithReason gives D+B while
                    // WithResult gives B+D; any other detail type keeps B.
                    case AdditionalErrorDetailType.WithReason:
                        message = CreateErrorMessageWithReason(
                            baseErrorMessage,
                            additionalErrorDetail.ErrorDetailMessage);
                        break;
                    case AdditionalErrorDetailType.WithResult:
                        message = CreateErrorMessageWithResult(
                            baseErrorMessage,
                            additionalErrorDetail.ErrorDetailMessage);
                        break;
                }
            }

            return message;
        }
    }
}
