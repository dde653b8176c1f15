namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// ローカルボックスのフォルダ名定数クラス
    /// </summary>
    public static class LocalFolderName
    {
        /// <summary>
        /// ローカルボックス
        /// </summary>
        public const string LOCALBOX = "LOCALBOX";
    }
}
