/*
 * Sends a list of stored messages for an account as one Task, reporting through
 * IProtocolNotification and honouring ICancelInfo.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol {
	public interface IPlatformSmtpService
	{
		bool UseProtocolLog { get; set; }

		Task SendMessagesAsync(IProtocolNotification notification, CommonDataStore dataStore, IAccount account, IList<IMessage> messages, SessionType sessionType, TriggerType trigger, ICancelInfo cancelInfo);
	}
}
