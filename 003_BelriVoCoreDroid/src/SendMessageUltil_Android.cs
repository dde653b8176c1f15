/*
 * Android implementation of ISendMessageUltil whose explicit interface members forward to the
 * static ComposeMsgData overloads.
 */
using System.Collections.Generic;
using MimeKit;
using BelriVo.Core.Data;
using static System.Net.Mime.MediaTypeNames;

namespace BelriVo.Core.Droid
{
	public class SendMessageUltil_Android : ISendMessageUltil
	{
		[System.Security.SecuritySafeCritical]
		public static MessageData ComposeMsgData(IAccount account, string subject, string bodyText)
		{
			// The short form passes plain text (isHtml false) and a null attachments list.
			return ComposeMsgData(account, subject, bodyText, false, null);
		}

		[System.Security.SecuritySafeCritical]
		public static MessageData ComposeMsgData(IAccount account, string subject, string bodyText, bool isHtml, List<AttachmentData> attachments)
		{
			return default;
		}

		[System.Security.SecuritySafeCritical]
		MessageData ISendMessageUltil.ComposeMsgData(IAccount account, string subject, string bodyText)
		{
			return ComposeMsgData(account, subject, bodyText);
		}

		[System.Security.SecuritySafeCritical]
		MessageData ISendMessageUltil.ComposeMsgData(IAccount account, string subject, string bodyText, bool isHtml, List<AttachmentData> attachments)
		{
			return ComposeMsgData(account, subject, bodyText, isHtml, attachments);
		}
	}
}
