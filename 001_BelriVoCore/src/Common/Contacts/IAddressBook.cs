/*
 * Registers and unregisters an observer of the device's contact data.
 */
namespace BelriVo.Core.Common.Contacts {
	public interface IAddressBook
	{
		// Observer Contact Information
		void RegisterContentObserver();
		void UnregisterContentObserver();
	}
}
