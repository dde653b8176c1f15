/*
 * Produces an MD5 digest of a byte array as a string or as a BigInteger.
 */
using System.Numerics;

namespace BelriVo.Core {
	public interface IMDUtil
	{
		string MakeMD5Digest(byte[] data);
		BigInteger MakeMD5DigestAsBigInteger(byte[] data);
	}
}
