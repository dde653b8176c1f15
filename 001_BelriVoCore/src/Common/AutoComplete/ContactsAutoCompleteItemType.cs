/*
 * Its one member names a contacts cache update.
 */
namespace BelriVo.Core.Common.AutoComplete {
	public enum ContactsAutoCompleteItemType
	{
		UpdateContactsCache,
	}
}
