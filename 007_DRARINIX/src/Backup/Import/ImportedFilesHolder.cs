/*
 * Copies imported file streams under a root folder and records where each one was written. Hold
 * first rejects any name that would resolve outside the root, creates missing intermediate
 * folders, then writes the file and appends its full path to CacheFileNameList, which accumulates
 * across calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using Plugin.NetStandardStorage.Abstractions.Types;
using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace DRARINIX.Backup.Import
{
    /// <summary>インポートしたファイル情報格納領域。</summary>
    public class ImportedFilesHolder
    {

        /// <summary>ファイルの配置先フォルダが無い場合には作成し、配置をします。</summary>
        /// <param name="root">配置領域のルートフォルダ。</param>
        /// <param name="fileName">ファイル名称。</param>
        /// <param name="srcStream">配置対象リソース。</param>
        /// <returns>常に0。</returns>
        public async Task<int> Hold(IFolder root, string fileName, Stream srcStream)
        {
            // Checked before any folder or file is created, so a rejected name leaves nothing
            // behind on disk.
            if (!IsInsideFolder(root, fileName))
            {
                throw new ArgumentException("The file name must stay within the root folder.", nameof(fileName));
            }

            var directoryName = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directoryName))
            {
                // The third argument asks for the nested folders to be created, so a name like
                // "a/b/c.txt" gets "a/b" before the file is written.
                await LocalStorage.GetFolderAsync(root, directoryName, true);
            }

            var outFile = root.CreateFile(fileName, CreationCollisionOption.ReplaceExisting);
            using (var outFileStream = outFile.Open(FileAccess.ReadWrite))
            {
                await srcStream.CopyToAsync(outFileStream, 32768);
            }
            // The path is recorded only after the copy finishes; if the copy throws, the file is
            // not listed.
            this.CacheFileNameList.Add(outFile.FullPath);
            return 0;
        }

        public IList<string> CacheFileNameList { get; } = new List<string>();

        private static bool IsInsideFolder(IFolder root, string fileName)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(root.FullPath) ? "." : root.FullPath);
            // The trailing separator stops a sibling such as "/data/impX" from passing as inside
            // "/data/imp".
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses "..", so root "/data/imp" with "../x" gives "/data/x", which
            // fails the prefix check.
            var targetPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            return targetPath.StartsWith(basePath, StringComparison.Ordinal);
        }
    }
}
