using System;

namespace BelriVo.Core.Protocol {
	/// <summary>
	/// Bit 1 &lt;&lt; 1 is unused, so Body is 1 and BodyStructure is 4; the next free single bit
	/// after BodyTextItem is 1 &lt;&lt; 19.
	/// </summary>
	[Flags]
	public enum BelriVoMessageSummaryItems {
		None = 0,
		Body = 1 << 0,
		BodyStructure = 1 << 2,
		Envelope = 1 << 3,
		Flags = 1 << 4,
		InternalDate = 1 << 5,
		Size = 1 << 6,
		ModSeq = 1 << 7,
		References = 1 << 8,
		UniqueId = 1 << 9,
		GMailMessageId = 1 << 10,
		GMailThreadId = 1 << 11,
		GMailLabels = 1 << 12,
		BodyText = 1 << 13,
		MessageId = 1 << 14,
		BelriVoHeader = 1 << 15,
		GeneralFetchItems = 1 << 16,
		BodyStructureItem = 1 << 17,
		BodyTextItem = 1 << 18,
		/// <summary>
		/// All, Fast and Full are combinations, not single bits; for example Fast is 16 | 32 | 64 =
		/// 112, and All adds Envelope for 120.
		/// </summary>
		All = Envelope | Flags | InternalDate | Size,
		Fast = Flags | InternalDate | Size,
		Full = Body | Envelope | Flags | InternalDate | Size,
	}
}
