/*
 * NotifyAccountsChanged sends an AccountEventType together with the account, and subscribed
 * handlers receive AccountEventValues.
 */
using System;

namespace BelriVo.Core {
	public interface IAccountMessagingCenter
	{
		// publisher methods
		void Subscribe(Action<AccountEventValues> action);
		void Unsubscribe(Action<AccountEventValues> action);

		// subscriber methods
		void NotifyAccountsChanged(AccountEventType type, IAccount account);
	}
}
