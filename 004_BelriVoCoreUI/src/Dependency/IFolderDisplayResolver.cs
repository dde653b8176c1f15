using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// フォルダ表示情報リゾルバーのインターフェースです。
    /// </summary>
    public interface IFolderDisplayResolver
    {
        /// <summary>
        /// 適切な表示名を返します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folder">フォルダ</param>
        /// <returns>その階層に存在しているフォルダの名称。</returns>
        string GetDisplayName(IAccount account, IFolder folder);

        /// <summary>
        /// システムフォルダかどうかを返します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folder">フォルダ</param>
        /// <returns>システムフォルダかどうか。</returns>
        bool IsSystemFolder(IAccount account, IFolder folder);

        /// <summary>
        /// システムフォルダ順番キーを返します。
        /// </summary>
        /// <param name="account">アカウント</param>
        /// <param name="folder">フォルダ情報。</param>
        /// <returns>システムフォルダ順番キー。</returns>
        int GetSystemFolderOrderKey(IAccount account, IFolder folder);

        /// <summary>
        /// フォルダのアイコンパスを返します。
        /// </summary>
        /// <param name="folder">対象フォルダ。</param>
        /// <returns>フォルダアイコンのパス文字列。</returns>
        string GetIconPath(IFolder folder);
    }
}
