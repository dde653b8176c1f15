/*
 * A publish and subscribe hub: NotifyUpdateCache announces a ContactsAutoCompleteItemsCache, and
 * each subscriber receives a ContactsAutoCompleteItemEventValue.
 */
using System;

namespace BelriVo.Core.Common.AutoComplete {
	public interface IContactsAutoCompleteItemMessagingCenter
	{
		void NotifyUpdateCache(ContactsAutoCompleteItemsCache contactsCache);

		void Subscribe(Action<ContactsAutoCompleteItemEventValue> subScriber);
		void Unsubscribe(Action<ContactsAutoCompleteItemEventValue> subScriber);
	}
}
