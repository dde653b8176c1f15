/*
 * Parses and checks mail addresses and composer input on Android. MatchAddressPattern splits a
 * trimmed address string into the bare address and a rebuilt display form for three layouts:
 * quoted name with angle brackets, name with angle brackets, and address followed by a
 * parenthesised name. ExtractMailAddress takes the bare part and passes it through the validator
 * chosen by protocol. The explicit interface members forward to the static methods.
 */
using System;
using BelriVo.Core.Protocol;
using static System.Net.Mime.MediaTypeNames;
using Java.Util.Regex;
using System.Text;
using System.Linq;

namespace BelriVo.Core.Droid
{
	public class ComposerUtil_Android : IComposerUtil
	{
		public static int MAX_SENDABLE_BODY_SIZE = 2000;
		public static int SUBJECT_BYTE_SIZE = 100;
		public static int ADDRESS_MAX_COUNT = 30;

		private static string NAME_ADDR_PATTERN_STRING = ".*<.*>";
		private static string QUOTE_NAME_ADDR_PATTERN_STRING = "\".*\" *<.*>";
		private static string QUOTE_NAME_ADDR_PATTERN_MIDDLE = "\" *<";
		private static string ADDR_NAME_PATTERN_STRING = ".*\\(.*\\)";



		public static bool ChkMaxSizeOver(string composerText, int maxBodySize)
		 {
			// Counts UTF-16 characters, not bytes; a length equal to the limit is not over.
			return (composerText.Length > maxBodySize);
		 }


		 [System.Security.SecuritySafeCritical]
		 public static string ExtractMailAddress(ProtocolType protocolType, string address)
		 {
		 	string mailAddress = null;
		 	if (address == null)
		 	{
		 		return null;
		 	}

		 	// Element 0 holds the bare address; the display form in element 1 is not used here.
		 	mailAddress = MatchAddressPattern(address)[0];
		 
		 	if (mailAddress.Equals(""))
		 	{
		 		return null;
		 	}
		 
		 	var iAddressValidator = AddressValidatorFactory.Instance.Get(protocolType);
		 	if (iAddressValidator.ValidateAddress(mailAddress) == AddressValidatedResult.Valid)
		 	{
		 		return iAddressValidator.Normalize(mailAddress);
		 	}
		 	return null;	
		 }


		public static bool IsInvalidCharContained(string str)
		{
			bool isInvalidCharContained = false;
			if (str == null || str.Equals(""))
			{
				return isInvalidCharContained;
			}

			for (int i = 0; i < str.Length; i++)
			{
				string tmpStr = JavaStyleSubstring(str, i, i + 1);
				if (tmpStr.Equals("\\") || tmpStr.ToCharArray()[0] == 165 ) //165は¥記号のUnicode
				{
					isInvalidCharContained = true;
					break;
				}
			}

			return isInvalidCharContained;
		}

		/// <summary>
		/// str must not be null, since Trim is called on it; an empty string yields two empty
		/// strings.
		/// </summary>
		public static string[] MatchAddressPattern(string str)
		{
			string trimStr = "";
			StringBuilder sB = new StringBuilder();
			string address = "";
			string[] result = new string[2];

			var g = -1;
			var i = -1;

			trimStr = str.Trim();

			var quoteNameAddrPattern = Pattern.Compile(QUOTE_NAME_ADDR_PATTERN_STRING);
			var quoteNameAddrPatternMatcher = quoteNameAddrPattern.Matcher(trimStr);
			var quoteNameAddrPatternMiddle = Pattern.Compile(QUOTE_NAME_ADDR_PATTERN_MIDDLE);

			var nameAddrPattern = Pattern.Compile(NAME_ADDR_PATTERN_STRING);
			var nameAddrPatternMatcher = nameAddrPattern.Matcher(trimStr);

			var addrNamePattern = Pattern.Compile(ADDR_NAME_PATTERN_STRING);
			var addrNamePatternMatcher = addrNamePattern.Matcher(trimStr);


			if (quoteNameAddrPatternMatcher.Matches())
			{
				var quoteNameAddrPatternMiddleMatcher = quoteNameAddrPatternMiddle.Matcher(JavaStyleSubstring(trimStr, 1, trimStr.Length));
				if (quoteNameAddrPatternMiddleMatcher.Find())
				{
					g = quoteNameAddrPatternMiddleMatcher.End();
					i = trimStr.Length;		
					address = JavaStyleSubstring(trimStr, g + 1, i - 1);
				}

			}
			else if (nameAddrPatternMatcher.Matches())
			{
				g = trimStr.IndexOf('<');
				i = trimStr.Length;
				// Matches() requires the whole string to fit, so it ends with '>' and i - 1 drops
				// it.
				address = JavaStyleSubstring(trimStr, g + 1, i - 1);
			}
			else if (addrNamePatternMatcher.Matches())
			{
				i = trimStr.LastIndexOf('(') + 1;
				address = JavaStyleSubstring(trimStr, 0, i - 1);
			}
			else
			{
				address = trimStr;
			}

			// Removes ordinary and full-width (U+3000) spaces from both ends of the extracted
			// part.
			address = System.Text.RegularExpressions.Regex.Replace(address, "^[\\s\u3000]*", "");
			address = System.Text.RegularExpressions.Regex.Replace(address, "[\\s\u3000]*$", "");

			// The display form is the prefix through '<', the trimmed address, then the tail from
			// the closing '>' or '('; input that matches no pattern leaves g and i at -1, so only
			// the address remains.
			if (g != -1)
			{
				sB.Append(JavaStyleSubstring(trimStr, 0, g + 1));
			}

			sB.Append(address);

			if (i != -1)
			{
				sB.Append(JavaStyleSubstring(trimStr, i - 1, trimStr.Length));
			}

			result[0] = address;
			result[1] = sB.ToString();

			return result;
		}



		public static bool IsInsertableMimeType(string mimeType)
		{
			if (mimeType == null)
			{
				return false;
			}

			// A fixed culture keeps lowercasing independent of the device locale, so "IMAGE/PNG"
			// also passes.
			string lowerCaseMimeType = mimeType.ToLower(System.Globalization.CultureInfo.GetCultureInfo("en-US"));

			return lowerCaseMimeType.StartsWith("image/");

		}






		public static string JavaStyleSubstring(string s, int beginIndex, int endIndex)
		{
		    // endIndex is exclusive, as in Java: ("abcdef", 1, 4) gives "bcd"; an end before the
		    // start or past the length throws ArgumentOutOfRangeException.
		    int length = endIndex - beginIndex;
		    return s.Substring(beginIndex, length);
		}








		bool IComposerUtil.ChkMaxSizeOver(string composerText, int maxBodySize)
		{
			return ChkMaxSizeOver(composerText, maxBodySize);
		}


		[System.Security.SecuritySafeCritical]
		string IComposerUtil.ExtractMailAddress(ProtocolType protocolType, string address)
		{
			return ExtractMailAddress(protocolType, address);
		}

		bool IComposerUtil.IsInvalidCharContained(string address)
		{
			return IsInvalidCharContained(address);
		}

		string[] IComposerUtil.MatchAddressPattern(string trmAddress)
		{
			return MatchAddressPattern(trmAddress);
		}

		bool IComposerUtil.IsInsertableMimeType(string mimeType)
		{
			return IsInsertableMimeType(mimeType);
		}

		string IComposerUtil.JavaStyleSubstring(string s, int beginIndex, int endIndex)
		{
			return JavaStyleSubstring(s, beginIndex, endIndex);
		}
	}
}
