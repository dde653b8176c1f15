/*
 * Copies files to, and opens streams from, Android content URIs through a ContentResolver. Callers
 * get a Factory from GetFactory and ask it for an IWriter or an IReader. Both nested classes
 * inherit the resolver field from this base. Each converts the System.Uri to an Android URI
 * through its original string.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Java.IO;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using DRARINIX.Backup;

namespace DRARINIX.Common.Droid
{
    abstract class AndroidContentUriHelper : ContentUriHelper
    {
        private readonly ContentResolver _contentResolver;

        /// <summary>
        /// Each GetWriter or GetReader call on the factory creates a new helper that shares the
        /// same resolver.
        /// </summary>
        public static Factory GetFactory(ContentResolver contentResolver)
        {
            return new AndroidFactory(contentResolver);
        }

        public AndroidContentUriHelper(ContentResolver contentResolver)
        {
            _contentResolver = contentResolver;
        }

        internal class AndroidFactory : Factory
        {
            private readonly ContentResolver _contentResolver;

            public AndroidFactory(ContentResolver contentResolver)
            {
                _contentResolver = contentResolver;
            }

            public override IWriter GetWriter()
            {
                return new Writer(_contentResolver);
            }

            public override IReader GetReader()
            {
                return new Reader(_contentResolver);
            }
        }

        class Writer : AndroidContentUriHelper, IWriter
        {
            const int BufferSize = 1048576;

            public Writer(ContentResolver contentResolver) : base(contentResolver)
            {
            }

            /// <summary>
            /// Reads the source synchronously in chunks of up to 1 MiB and writes each chunk
            /// asynchronously. Only the bytes actually read are written, so a short final chunk is
            /// copied exactly. An empty source leaves the target truncated to zero length.
            /// </summary>
            async Task IWriter.WriteAsync(IFile sourceFile, Uri targetUri)
            {
                var uri = Android.Net.Uri.Parse(targetUri.OriginalString);
                // Mode "wt" opens for writing and truncates; the auto-close stream closes the descriptor when it
                // is disposed.
                var fileDescriptor = _contentResolver.OpenFileDescriptor(uri, "wt");
                // Both streams are disposed when the block exits, including when a read or write
                // throws.
                using (var fileOutputStream = new ParcelFileDescriptor.AutoCloseOutputStream(fileDescriptor))
                using (System.IO.Stream inputStream = sourceFile.Open(System.IO.FileAccess.Read))
                {
                    var bytes = new byte[BufferSize];
                    int length;
                    while ((length = inputStream.Read(bytes, 0, BufferSize)) > 0)
                    {
                        await fileOutputStream.WriteAsync(bytes, 0, length);
                    }
                }
            }
        }

        class Reader : AndroidContentUriHelper, IReader
        {
            public Reader(ContentResolver contentResolver) : base(contentResolver)
            {
            }

            /// <summary>
            /// The returned stream is not disposed here; the caller owns it and must close it.
            /// </summary>
            System.IO.Stream IReader.GetStream(Uri fromUri)
            {
                return _contentResolver.OpenInputStream(Android.Net.Uri.Parse(fromUri.OriginalString));
            }
        }
    }
}
