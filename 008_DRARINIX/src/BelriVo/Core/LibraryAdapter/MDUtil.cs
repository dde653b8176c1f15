/*
 * Computes MD5 digests of byte arrays, either as a 32-character lowercase hex string (two digits
 * per byte) or as a non-negative BigInteger parsed from that same string.
 */
using System.Numerics;
using System.Security;
using System.Security.Cryptography;
using Android.Content;
using BelriVo.Core.LibraryAdapter;

namespace BelriVo.Core.LibraryAdapter
{
    public class MDUtil : IMDUtil
    {
        public string MakeMD5Digest(byte[] data)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                var digest = md5.ComputeHash(data);
                var builder = new System.Text.StringBuilder();

                for (int i = 0; i < digest.Length; ++i)
                {
                    builder.Append(digest[i].ToString("x2"));
                }

                return builder.ToString();
            }
        }
        
        [SecuritySafeCritical]
        public BigInteger MakeMD5DigestAsBigInteger(byte[] data)
        {
            string md5Hex = MakeMD5Digest(data);
            // The leading "0" keeps the value non-negative: HexNumber parsing treats a first digit
            // of 8 to f as a sign bit, so a digest starting "ff" would otherwise parse negative.
            return BigInteger.Parse("0" + md5Hex, System.Globalization.NumberStyles.HexNumber);
        }
    }
}
