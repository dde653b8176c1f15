namespace BelriVo.Core.Common.Folder
{
    /// <summary>
    /// Error codes for folder and sort-rule settings. The bands group the codes: 0 to 999 for
    /// folder count and create or update, 1000 to 1999 for naming, 2000 to 2999 for sort rules. The
    /// number in brackets in each summary is a separate message code. Members without a value
    /// follow the previous one, so inserting a member shifts the numbers after it.
    /// </summary>
    public enum FolderSettingsErrorCodes
    {
        /// <summary>
        /// フォルダ数制限オーバー(300)
        /// </summary>
        TooManyFolder = 0,

        /// <summary>
        /// フォルダ作成・更新時の未知のエラー(500番台)
        /// </summary>
        UnExpectedFolderCreateUpdateError = 999,
        
        /// <summary>
        /// フォルダ名が空文字列を指定した(400)
        /// </summary>
        NameIsEmpty = 1000,

        /// <summary>
        /// フォルダ名が重複している (登録済みのフォルダ名(A,a)の場合、(A,a)を指定するとA,aで作成エラー)(501)
        /// </summary>
        DuplicateFolderName,

        /// <summary>
        /// サーバーで指定可能なフォルダ文字数の制限オーバー(401)
        /// </summary>
        TooLongFolderName,

        /// <summary>
        /// 予約語を指定した(402)
        /// </summary>
        ReservedFolderName,

        /// <summary>
        /// ローカルで指定できないフォルダ名(403)
        /// </summary>
        InvalidFolderNameForLocal = 1900,

        /// <summary>
        /// サーバーで指定できないフォルダ名(502)
        /// </summary>
        InvalidFolderNameForServer = 1004,

        /// <summary>
        /// フォルダ名の作成・更新時の未知のエラー(500番台)
        /// </summary>
        UnExpectedNamingOperationError = 1999,

        /// <summary>
        /// メールアドレスが不正な文字列(BELRIVO独自)(411)
        /// </summary>
        InvalidMailAddress = 2000,

        /// <summary>
        /// ドメインが不正な文字列(BELRIVO独自)(412)
        /// </summary>
        InvalidDomain,

        /// <summary>
        /// メールアドレス,またはドメインが指定済みのメールアドレス,ドメインが返却された(503)
        /// </summary>
        DuplicateDistribution,

        /// <summary>
        /// 登録数制約オーバー(302)
        /// </summary>
        TooManyDistribution,

        /// <summary>
        /// 振り分け設定作成・更新時の未知のエラー(500)
        /// </summary>
        UnExpectedDistributionError = 2999
    }
}
