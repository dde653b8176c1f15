/*
 * Decides whether a message may be reported as junk from its kind, its UID and the account's
 * protocol.
 */
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;

namespace DRARINIX.Utility
{
	public static class ReportJunkMessageUtil
	{
		public static bool CanReportJunkMessages(IMessage message, IAccount account)
		{
			var addrUser = true;
			if (account.ProtocolType == ProtocolType.MImap)
			{
				addrUser = MImapTaskUtility.IsValidUser(account, message);
			}
			// Pop3 accounts and UIDs of zero or less are refused; only MImap accounts must also
			// pass IsValidUser.
			var shouldReportJunkMessage = (message.MessageKind == MessageKind.Generic && message.Uid > 0 && account.ProtocolType != ProtocolType.Pop3) && addrUser;

			return shouldReportJunkMessage;
		}
	}
}
