/*
 * Per-message data from a fetch: dates, subject, addresses, threading headers, flags, status, UID,
 * content type and attachments. Native exposes the library object.
 */
using System;
using System.Collections.Generic;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IBelriVoMessageSummary {
		DateTimeOffset Date { get; }
		/// <summary>
		/// Nullable, unlike Date, so a summary may have no internal date.
		/// </summary>
		DateTimeOffset? InternalDate { get; }
		string Subject { get; }
		IAddress From { get; }
		IAddress ReplyTo { get; }
		AddressList To { get; }
		AddressList Cc { get; }
		AddressList Bcc { get; }
		string HeaderMessageId { get; }
		string HeaderInReplyTo { get; }
		IList<string> HeaderReferences { get; }
		bool Flag { get; }
		MessageStatus Status { get; }
		bool Read { get; }
		bool IsRemoved { get; }
		long Uid { get; }
		ContentType ContentType { get; }
		IList<IBelriVoAttachment> Attachments { get; }
		object Native { get; }
	}
}
