using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.LibraryAdapter.Protocol.MImap
{
    /// <summary>
    /// The MImap engine's platform calls: the HMAC-MD5 digest of its buffers.
    /// </summary>
    public class MImapService : IPlatformMImapService
    {
        /// <summary>
        /// Returns the HMAC-MD5 of the data under the key as 32 lowercase hex characters.
        /// </summary>
        public string MakeMD5Digest(IntPtr key, int keySize, IntPtr data, int dataSize)
        {
            var keyBytes = new byte[keySize];
            Marshal.Copy(key, keyBytes, 0, keySize);
            var dataBytes = new byte[dataSize];
            Marshal.Copy(data, dataBytes, 0, dataSize);

            using (var hmac = new HMACMD5(keyBytes))
            {
                var digest = hmac.ComputeHash(dataBytes);
                var builder = new System.Text.StringBuilder();

                for (int i = 0; i < digest.Length; ++i)
                {
                    builder.Append(digest[i].ToString("x2"));
                }

                return builder.ToString();
            }
        }
    }
}
