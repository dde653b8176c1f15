/*
 * Its one member names a contacts cache update.
 */
namespace BelriVo.Core.Common.Contacts {
	public enum ContactsEventType
	{
		UpdateContactsCache,
	}
}
