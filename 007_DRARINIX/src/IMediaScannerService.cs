using System;

namespace DRARINIX
{
    /// <summary>
    /// Media スキャンサービス
    /// </summary>
    public interface IMediaScannerService
    {
        /// <summary>
        /// スキャンファイルを実行します
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="mimetype">mimetype</param>
        /// <param name="onCompletedCallback">スキャン完了時にコールバック</param>
        void ScanFile(string path, string mimetype, Action<string, bool> onCompletedCallback);
    }
}
