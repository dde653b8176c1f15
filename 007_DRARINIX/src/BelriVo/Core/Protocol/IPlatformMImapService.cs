using BelriVo.Core.Protocol;
using System;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// The key and the data are unmanaged buffers whose sizes are given in bytes.
    /// </summary>
    public interface IPlatformMImapService
    {
        /// <summary>
        /// Create MD5HMAC.
        /// </summary>
        /// <param name="key">A key.</param>
        /// <param name="keySize">A size of key.</param>
        /// <param name="data">A data.</param>
        /// <param name="dataSize">A size of data.</param>
        /// <returns>Digest.</returns>
        string MakeMD5Digest(IntPtr key, int keySize, IntPtr data, int dataSize);
    }
}
