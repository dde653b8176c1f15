/*
 * Adds one contact from a name, a mail address and a phone number.
 */
namespace BelriVo.Core.Common.Contacts {
	public interface IContactAddition
	{
		void AddContact(string name, string address, string phone);
	}
}
