/*
 * Builds MessageData for an account from a subject and body text; the longer overload adds an HTML
 * flag and an attachment list.
 */
using BelriVo.Core.Data;
using System.Collections.Generic;

namespace BelriVo.Core {
	public interface ISendMessageUltil
	{
		MessageData ComposeMsgData(IAccount account, string subject, string bodyText);
		MessageData ComposeMsgData(IAccount account, string subject, string bodyText, bool isHtml, List<AttachmentData> attachments);
	}
}
