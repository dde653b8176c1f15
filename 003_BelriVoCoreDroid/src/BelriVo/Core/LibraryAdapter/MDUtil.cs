/*
 * Computes the MD5 digest of a byte array and returns it either as lowercase hex text or as a
 * BigInteger parsed from that text.
 */
using System;
using System.Numerics;
using System.Security;
using System.Security.Cryptography;

namespace BelriVo.Core.LibraryAdapter
{
    /// <summary>
    /// MD5 Utility.
    /// </summary>
    public class MDUtil : IMDUtil
    {
        public String MakeMD5Digest(Byte[] data)
        {
            using (var provider = new MD5CryptoServiceProvider())
            {
                var md = provider.ComputeHash(data);
                var builder = new System.Text.StringBuilder();
                for (var i = 0; i < md.Length; i++)
                {
                    // The "x2" format gives two lowercase hex digits per byte, so the 16-byte
                    // digest becomes a 32-character string.
                    builder.Append(md[i].ToString("x2"));
                }
                return builder.ToString();
            }
        }

        [SecuritySafeCritical]
        public BigInteger MakeMD5DigestAsBigInteger(Byte[] data)
        {
            var str = MakeMD5Digest(data);
            // The leading "0" keeps the top bit clear, so HexNumber parsing always gives a
            // non-negative value; without it, a digest starting with 8–f would parse as negative.
            return BigInteger.Parse("0" + str, System.Globalization.NumberStyles.HexNumber);
        }
    }
}
