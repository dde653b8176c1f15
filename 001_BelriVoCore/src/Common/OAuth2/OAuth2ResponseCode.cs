namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// OAuth2 リクエストの結果コード
    /// </summary>
    public enum OAuth2ResponseCode
    {
        /// <summary>
        /// 未リクエスト
        /// </summary>
        None = -1,

        /// <summary>
        /// 認証成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// キャンセル
        /// </summary>
        Cancel = 1,

        /// <summary>
        /// インターセプト時にエラー発生
        /// </summary>
        InterceptError,

        /// <summary>
        /// 認証要求時のエラー
        /// </summary>
        AuthenticateRequestError,

        /// <summary>
        /// HTTPリクエストのエラー
        /// </summary>
        HttpRequestError,

        /// <summary>
        /// JSONパースエラー
        /// </summary>
        JsonParseError,

        /// <summary>
        /// 想定外のエラー発生
        /// </summary>
        UnKnownError = 99,

        /// <summary>
        /// 認証失敗
        /// </summary>
        Fail,
        Error = AuthenticateRequestError,
        Unknown = UnKnownError,
    }
}
