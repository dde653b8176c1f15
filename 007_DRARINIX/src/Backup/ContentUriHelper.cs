/*
 * Declares abstract contracts for work under a user-chosen folder addressed by URIs. A nested
 * factory hands out a writer that copies a storage-plugin IFile to a target URI and a reader that
 * opens a stream from a URI. Protected constructors leave all behavior to derived types.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace DRARINIX.Backup
{
    /// <summary>
    /// ユーザーが指定したフォルダ以下への操作を受け持つヘルパーのインターフェース
    ///
    /// # required plugin
    /// - NuGet: Plugin.NetStandardStorage
    /// </summary>
    public abstract class ContentUriHelper
    {
        protected ContentUriHelper() { }

        public abstract class Factory
        {
            public abstract IWriter GetWriter();

            public abstract IReader GetReader();

            protected Factory() { }
        }

        public interface IWriter
        {
            Task WriteAsync(IFile sourceFile, Uri targetUri);
        }

        public interface IReader
        {
            Stream GetStream(Uri fromUri);
        }
    }
}
