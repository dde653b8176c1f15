/*
 * Names the kind of account change that IAccountMessagingCenter.NotifyAccountsChanged passes
 * along.
 */
namespace BelriVo.Core {
	public enum AccountEventType
	{
		AddAccount,
		UpdateAccount,
		DeleteAccount,
		RecoverDefaultAccount,
	}
}
