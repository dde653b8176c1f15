/*
 * Helpers for composing mail: a body size test, address extraction by protocol, address character
 * and pattern checks, and a MIME test. JavaStyleSubstring takes begin and end indexes.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Protocol;

namespace BelriVo.Core {
	public interface IComposerUtil
	{
		bool ChkMaxSizeOver(string composerText, int maxBodySize);

		string ExtractMailAddress(ProtocolType protocolType, string address);

		bool IsInvalidCharContained(string address);

		string[] MatchAddressPattern(string str);

		bool IsInsertableMimeType(string mimeType);

		string JavaStyleSubstring(string s, int beginIndex, int endIndex);
	}
}
