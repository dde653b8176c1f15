/*
 * Guesses the character set of a byte array with Ude, feeding all bytes in one call. Any
 * exception, including one from a null array, is logged and yields null.
 */
using BelriVo.Core.Logging;

namespace BelriVo.Core.Common.Utility
{
	public static class CharsetDetector
	{
		private const string Tag = nameof(CharsetDetector);

		public static string Detect(byte[] data)
		{
			try
			{
				var detector = new Ude.CharsetDetector();
				detector.Feed(data, 0, data.Length);
				detector.DataEnd();
				return detector.Charset;
			}
			catch (System.Exception e)
			{
				Logging.Logging.Error(Tag, "Detection failed.", e);
				return null;
			}
		}
	}
}
