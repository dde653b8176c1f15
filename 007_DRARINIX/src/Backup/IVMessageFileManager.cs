using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using static Plugin.NetStandardStorage.CrossStorage;
using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace DRARINIX.Backup
{
    /// <summary>
    /// ファイル操作を担当する
    /// </summary>
    public interface IVMessageFileManager : IDisposable
    {
        /// <summary>
        /// リストアパスチェック処理
        /// </summary>
        /// <param name="path">リストアパス</param>
        /// <returns>true:正常、false:異常</returns>
        Task<bool> ValidatePathAsync(string path);

        /// <summary>
        /// データ退避フォルダの配下を削除する
        /// 配下のフォルダは削除しません
        /// </summary>
        Task CleanUpAsync(string path);

        /// <summary>
        /// ストレージフォルダの配下を削除する
        /// 配下のフォルダは削除しません
        /// </summary>
        Task CleanUpAllAsync(string path);

        /// <summary>
        /// The first argument picks the cleanup path for storage that targets SDK 29 or later.
        /// </summary>
        Task CleanUpAllAsync(bool isTargetSdk29If, IList<string> path);

        /// <summary>
        /// ストレージフォルダの配下のファイルをzipファイルにまとめ処理
        /// </summary>
        /// <param name="path">ストレージフォルダパス</param>
        /// <param name="zipFileName">zipファイルパス</param>
        /// <returns>0:正常、1:失敗</returns>
        Task<int> CreateZipAsync(string path, string zipFileName, CancellationToken token);

        /// <summary>
        /// zipファイルのサイズをチェック処理
        /// </summary>
        /// <param name="path">ストレージフォルダパス</param>
        /// <param name="limit">制限する容量</param>
        Task<int> CheckZipSizeAsync(string path, long limit);

        /// <summary>
        /// zipファイルを解凍する処理
        /// </summary>
        /// <param name="zipFileName">zipファイルパス</param>
        /// <returns>0:正常、1:失敗</returns>
        Task<int> UnZipAsync(string zipFileName, CancellationToken token);

        /// <summary>
        /// Extracts into root from an open stream, so it does not need a file path.
        /// </summary>
        Task<int> UnZipAsync(IFolder root, Stream unzipFileStream);

        /// <summary>
        /// ファイル移動処理
        /// </summary>
        /// <param name="source">移動元ファイルパス</param>
        /// <param name="target">移動先ファイルパス</param>
        Task<int> MoveFile(string source, string target);

        /// <summary>
        /// ファイル書き込み処理
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="data">書き込むデータ</param>
        Task<int> WriteAsync(string path, string data);

        /// <summary>
        /// Returns the files found under the path.
        /// </summary>
        Task<IList<string>> GetFilesAsync(string path);

        void CloseStream();

        Task<CheckVMessageSizeResult> CheckVMessageSizeAsync(string path);

        /// <summary>
        /// Copies the content at the uri into the folder and returns the resulting path.
        /// </summary>
        Task<string> CopyUriTo(ContentUriHelper.IReader uriReader, Uri uri, IFolder folder);
    }
}
