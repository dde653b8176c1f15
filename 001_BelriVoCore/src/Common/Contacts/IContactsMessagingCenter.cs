/*
 * Announces a new ContactsCache, and lets handlers subscribe or unsubscribe for ContactsEventValue
 * updates.
 */
using System;

namespace BelriVo.Core.Common.Contacts {
	public interface IContactsMessagingCenter
	{
		void NotifyUpdateContactsCache(ContactsCache contactsCache);
		void Subscribe(Action<ContactsEventValue> subScriber);
		void Unsubscribe(Action<ContactsEventValue> subScriber);
	}
}
