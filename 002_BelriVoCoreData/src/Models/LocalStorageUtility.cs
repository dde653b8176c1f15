/*
 * Reads and writes body files in the platform local storage through LocalStorage, using string ids
 * as file names. Each write creates a new file under an id from DatabaseManager.GenerateBodyId and
 * returns that id, and appends copy the old content plus the new bytes into a new file without
 * deleting the old one. The public methods block on the async storage calls, and storage failures
 * surface as AggregateException, which becomes null, 0 or a silent no-op.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Plugin.NetStandardStorage.Abstractions.Interfaces;
using Plugin.NetStandardStorage;

namespace BelriVo.Core.Data.Models
{
    public class LocalStorageUtility
    {
        internal static byte[] GetBytes(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            IPlatformFile file;
            try
            {
                // Blocking on Result wraps a failed lookup in AggregateException, caught below as
                // a missing file; errors from ReadAllBytes itself are not caught.
                file = LocalStorage.GetFileAsync(url).Result;
            }
            catch(AggregateException)
            {
                return null;
            }
            return File.ReadAllBytes(file.FullPath);
        }

        internal async static Task<string> GetStringAsync(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            IPlatformFile file;
            string result;
            try
            {
                // Because await unwraps the exception, FileNotFoundException is caught directly
                // here; any other failure propagates to the caller.
                file = await LocalStorage.GetFileAsync(url);
                result = File.ReadAllText(file.FullPath);
            }
            catch(FileNotFoundException)
            {
                result = null;
            }
            return result;
        }

        internal static string GetString(string url)
        {
            try
            {
                // Any failure other than a missing file arrives wrapped in AggregateException from
                // Result and also yields null.
                return Task.Run(async () => await GetStringAsync(url)).Result;
            }
            catch(AggregateException)
            {
                return null;
            }
        }

        public static long GetSize(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return 0;
            }
            try
            {
                return Task.Run(async () =>
                {
                    using (Stream readable = await LocalStorage.GetReadableStreamAsync(url))
                    {
                        // The size is the stream length in bytes, for example 5 for the UTF-8 text
                        // "hello".
                        return readable.Length;
                    }
                }).Result;
            }
            catch (AggregateException)
            {
                return 0;
            }
        }

        public static string WriteBytes(byte[] data)
        {
            if (data == null)
            {
                return null;
            }

            // Every call creates a fresh id, so writing the same data twice gives two separate
            // files.
            string url = DatabaseManager.GenerateBodyId();
            Task.Run(async () =>
            {
                using (var stream = await LocalStorage.GetWritableStreamAsync(url))
                {
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
            }).Wait();

            return url;
        }

        internal static string AppendData(string oldUrl, byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException();
            }

            string url = DatabaseManager.GenerateBodyId();
            byte[] array = new byte[0];
            // A missing or empty old file gives just the new data; for example 3 old bytes plus 2
            // new bytes produce a 5-byte file under the new id.
            byte[] previous = GetBytes(oldUrl);
            if (previous != null && previous.Length != 0)
            {
                array = array.Concat(previous).ToArray();
            }
            array = array.Concat(data).ToArray();

            using (var stream = LocalStorage.GetWritableStreamAsync(url).Result)
            {
                stream.Write(array, 0, array.Length);
                stream.Flush();
            }

            return url;
        }

        public static string WriteString(string s)
        {
            if (s == null)
            {
                return null;
            }
            return WriteBytes(Encoding.UTF8.GetBytes(s));
        }

        internal static string AppendBodyOriginalData(MessageObject obj, byte[] data)
        {
            return AppendData(obj.BodyOriginalDataUrl, data);
        }

        internal static long GetBodySize(MessageObject obj)
        {
            return GetSize(obj.BodyDataUrl);
        }

        internal static string AppendBodyData(MessageObject obj, string data)
        {
            // The text is encoded as UTF-8 before it is appended, matching the encoding
            // WriteString uses.
            byte[] toAppend = Encoding.UTF8.GetBytes(data);
            return AppendData(obj.BodyDataUrl, toAppend);
        }

        public static void DeleteFile(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                // Failures are ignored, so deleting a file that does not exist has no effect.
                LocalStorage.DeleteFileAsync(url).Wait();
            }
            catch(AggregateException)
            {
            }
        }
    }
}
