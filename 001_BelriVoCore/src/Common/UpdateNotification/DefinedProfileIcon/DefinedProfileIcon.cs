/*
 * Declares the contracts for defined profile icons. A downloader fetches the image for an icon
 * entry, a file manager looks up, creates and deletes image files by name, and a service ties
 * these to the data store by syncing icon data, caching image files per address and removing
 * unneeded files. ResultCode lists the outcome kinds, and the internal IRequest returns a
 * WebResponse for a URL. Per the service's own comments, the cache step must run before a file is
 * looked up by address.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.DataStore;
using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace BelriVo.Core.Common.UpdateNotification.DefinedProfileIcon
{
    #region DefinedProfileIcon Interfaces

    public interface IDefinedProfileIconDownloader
    {
        /// <summary>
        /// DefinedProfileIcon用の画像ダウンロードを行う
        /// </summary>
        Task<DownloadResult> DownloadAsync(IDefinedProfileIcon data);
    }

    /// <summary>
    /// Files are identified by a name string: creating a file from a stream yields a string, and
    /// garbage deletion receives the CommonDataStore to decide which files are unneeded.
    /// </summary>
    public interface IDefinedProfileIconFileManager
    {
        /// <summary>
        /// DefinedProfileIconで使用する画像のファイルパスを取得する
        /// </summary>
        Task<IFile> GetDefinedProfileIconAsync(string fileName);

        /// <summary>
        /// 画像バイナリを渡すとその場にDefinedProfileIcon用の画像保存を行う
        /// </summary>
        /// <param name="dataStream">画像バイナリ</param>
        Task<string> CreateDefinedProfileIconFileAsync(Stream dataStream);

        /// <summary>
        /// DefinedProfileIcon用画像ファイルの削除
        /// </summary>
        Task<bool> DeleteDefinedProfileIconFileAsync(string fileName);

        /// <summary>
        /// 不要判定されたDefinedProfileIcon用画像ファイルの削除
        /// </summary>
        Task<bool> DeleteGarbageDefinedProfileIconFilesAsync(CommonDataStore dataStore);
    }

    public interface IDefinedProfileIconService
    {
        /// <summary>
        /// 引数で渡された情報でDBを更新、DefinedProfileIcon用の画像を保存を行う
        /// 返却値に使用したメッセージ配下のIDefinedProfileIconの値を置き換えたものを返す
        /// </summary>
        Task<IDefinedProfileIcon> SyncAndRegisterDefinedProfileIconAsync(IDefinedProfileIcon profileIconData);

        /// <summary>
        /// あるAddressに対するイメージファイルがキャッシュされてない場合に、キャッシュを行う
        /// </summary>
        Task CacheRegisteredDefinedProfileIconFileAsyncIfNeeded(bool force = false);

        /// <summary>
        /// あるAddressに対するイメージファイル情報を取得する
        /// ※CacheRegisteredDefinedProfileIconFileAsyncIfNeededを事前に実行しておく必要がある
        /// </summary>
        Task<IFile> GetRegisteredDefinedProfileIconFileAsync(string address);

        /// <summary>
        /// DefinedProfileIcon用画像ファイルのうち不要は画像ファイルの削除
        /// </summary>
        Task DeleteGarbageDefinedProfileIconFilesAsync();
    }

    #endregion
    
    #region DefinedProfileIcon DataStore

    /// <summary>
    /// Outcome codes for profile icon operations: zero for success, then one value for each failure
    /// kind.
    /// </summary>
    public enum ResultCode
    {
        Success = 0,
        InvalidUriError = 1,
        ServerAccessError = 2,
        FileOperationError = 3,
        UnKnownError = 4
    }

    #endregion

    #region DefinedProfileIcon Network

    /// <summary>
    /// Internal abstraction that asynchronously returns a WebResponse for a given URL string.
    /// </summary>
    internal interface IRequest
    {
        /// <summary>
        /// IOリソースにアクセスしてレスポンスを受け取る
        /// </summary>
        Task<WebResponse> GetResponseAsync(string url);
    }

    #endregion
}
