namespace BelriVo.Core.DataStore
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// MImapのフォルダクラス
    /// </summary>
    public class MImapFolder : ContainerFolder
    {
        /// <summary>
        /// 同期可能かどうか
        /// </summary>
        public override bool IsSyncEnabled
        {
            // Every folder is syncable except the configuration folder type.
            get { return FolderType != FolderType.ConfigurationFolder; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="folder">コンテナフォルダ</param>
        public MImapFolder(IFolder folder) : base(folder)
        {
        }
    }

    /// <summary>
    /// フォルダ拡張メソッドクラス。（コンバート）
    /// </summary>
    public static class MImapFolderConvertorExtension
    {
        /// <summary>
        /// フォルダ一覧をMImapのフォルダに
        /// </summary>
        /// <param name="folders">フォルダ一覧</param>
        /// <returns>MImapのフォルダ一覧</returns>
        public static IEnumerable<IFolder> ConvertMImapFolders(this IEnumerable<IFolder> folders)
        {
            // Lazy: wrapping happens on enumeration, which is why callers finish with ToList.
            return folders.Select(arg => (IFolder)new MImapFolder(arg));
        }
    }
}
