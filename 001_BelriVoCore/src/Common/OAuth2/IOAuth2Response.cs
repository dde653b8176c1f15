namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// Common result of OAuth2 calls. ErrorMessage is meaningful only when ResultCode is not
    /// Success.
    /// </summary>
    public interface IOAuth2Response
    {
        /// <summary>
        /// 結果コード
        /// </summary>
        OAuth2ResponseCode ResultCode { get; }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        string ErrorMessage { get; }
    }
}
