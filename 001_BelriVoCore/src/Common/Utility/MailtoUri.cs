/*
 * Parses a mailto URI into To, Cc and Bcc address lists plus Subject and Body. Addresses before
 * the first '?' and those in any "to" parameter both go into To.
 */
using System;
using System.Collections.Generic;

namespace BelriVo.Core.Common.Utility
{
	public class MailtoUri
	{
		private const string MailtoScheme = "mailto:";
		private readonly List<string> _to = new List<string>();
		private readonly List<string> _cc = new List<string>();
		private readonly List<string> _bcc = new List<string>();

		public string Subject { get; private set; }
		public string Body { get; private set; }

		public IEnumerable<string> To { get { return _to; } }
		public IEnumerable<string> Cc { get { return _cc; } }
		public IEnumerable<string> Bcc { get { return _bcc; } }

		public static MailtoUri Parse(string uri)
		{
			if (uri == null) throw new ArgumentNullException();
			// The check is ordinal and case-sensitive, so a scheme written as "MAILTO:" is
			// rejected.
			if (!uri.StartsWith(MailtoScheme, StringComparison.Ordinal))
				throw new ArgumentException("URI is not mailto scheme.");

			var mailto = new MailtoUri();
			string schemeSpecific = uri.Substring(MailtoScheme.Length);
			int qmark = schemeSpecific.IndexOf('?');
			if (qmark >= 0) {
				var addressesStr = schemeSpecific.Substring(0, qmark);
				var queries = schemeSpecific.Substring(qmark + 1);
				mailto._to.AddRange(ExtractAddresses(addressesStr));
				ParseQueries(queries, mailto);
			} else {
				mailto._to.AddRange(ExtractAddresses(schemeSpecific));
			}

			return mailto;
		}

		private static void ParseQueries(string query, MailtoUri mailto)
		{
			foreach (var queryStr in query.Split('&')) {
				// Splitting at the first '=' only lets values contain '='. Parameters with no '='
				// at all are skipped.
				var keyValue = queryStr.Split(new[] {'='}, 2);
				if (keyValue.Length < 2)
					continue;
				// Keys are decoded and lowercased, and unknown keys are ignored. A repeated
				// subject or body keeps the last value, while repeated to, cc or bcc entries add
				// up.
				var key = UrlDecode(keyValue[0]).ToLower();
				var value = keyValue[1];
				switch (key) {
					case "subject":
						mailto.Subject = UrlDecode(value);
						break;
					case "body":
						mailto.Body = UrlDecode(value);
						break;
					case "to":
						mailto._to.AddRange(ExtractAddresses(value));
						break;
					case "cc":
						mailto._cc.AddRange(ExtractAddresses(value));
						break;
					case "bcc":
						mailto._bcc.AddRange(ExtractAddresses(value));
						break;
				}
			}
		}

		private static IEnumerable<string> ExtractAddresses(string encodedText)
		{
			return UrlDecode(encodedText).Split(new[] {',', ';', ' '}, StringSplitOptions.RemoveEmptyEntries);
		}

		private static string UrlDecode(string text)
		{
			// `UnescapeDataString` decodes percent escapes only; a '+' stays a plus sign.
			return Uri.UnescapeDataString(text);
		}
	}
}
