/*
 * Fetched message body: content type, text, size, original bytes, and the received and broken
 * flags.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoMailBody {
		ContentType ContentType { get; }
		string BodyData { get; }
		int BodySize { get; }
		bool IsBodyBroken { get; }
		bool IsBodyBrokenTail { get; }
		bool IsBodyReceived { get; }
		byte[] BodyOriginalData { get; }
	}
}
