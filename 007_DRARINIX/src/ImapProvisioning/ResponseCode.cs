namespace DRARINIX.ImapProvisioning
{
    /// <summary>
    /// Imap 設定へのリクエストのレスポンスステータスコードを定義する列挙型です。
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>処理成功。</summary>
        Success = 0, Succeed = Success,
        /// <summary>User-Agentエラー。</summary>
        /// <remarks>不正なUser-Agentが設定された時に発生。</remarks>
        InvalidUserAgent = 100,
        /// <summary>必須パラメータなしエラー。</summary>
        /// <remarks>APIで定義されたパラメータが未指定の時に発生。</remarks>
        RequiredParamsNotExists = 101,
        /// <summary>セッション有効期限切れエラー。</summary>
        /// <remarks>対象セッションへのリクエストが不正の場合に発生 (トランザクションの流れ誤りなど)。</remarks>
        SessionExpired = 102,
        /// <summary>電話番号認証エラー。</summary>
        TelNoAuthError = 200,
        /// <summary>処理中キャンセルエラー。</summary>
        /// <remarks>IMAP API コール時にサーバ処理中にキャンセルが行われた場合に発生。</remarks>
        Cancelled = 201,
        /// <summary>アソーション（主張）不一致。</summary>
        /// <remarks>アソーション不一致 (アプリIFM制御で主張IDが消失した場合) に発生。</remarks>
        AssesrtionError = 202,
        /// <summary>IMAP連携サービス未契約。</summary>
        CannotUseImap = 300,
        /// <summary>合体アカウント設定不可。</summary>
        /// <remarks>他通信会社携帯番号への合体アカウント設定は行えません。</remarks>
        CannotSetCombiSetting = 301,
        /// <summary>合体アカウント設定不可。</summary>
        /// <remarks>相手先携帯番号がログインIDで初期設定されていないため、設定を継続できません。</remarks>
        CombiDestinationDeviceNotSet = 302,
        /// <summary>合体アカウント設定不可。</summary>
        /// <remarks>合体アカウント設定が行えません。</remarks>
        CombiSourceDeviceNotSet = 303,
        /// <summary>メールサービス統合処理中。</summary>
        Convergence = 304,
        /// <summary>全くの未契約ユーザがメールアカウントを作成して、初期設定したようなケース。</summary>
        NotHasTelNumber = 305,
        /// <summary>メンテナンス中。</summary>
        Maintenance = 400,
        /// <summary>サーバ内部でランタイムエラーが発生。</summary>
        AbnormalTermination = 900,
        /// <summary>処理成功。</summary>
        Ok = 100200,
        /// <summary>処理失敗(禁止)。</summary>
        Forbidden = 100403,
        /// <summary>処理失敗(情報なし)。</summary>
        NotFound = 100404,
        /// <summary>処理失敗(サーバーエラー)。</summary>
        ServerError = 100500,
        /// <summary>上記以外。</summary>
        Other = -1,
    }
}
