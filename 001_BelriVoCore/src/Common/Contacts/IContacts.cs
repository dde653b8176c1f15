/*
 * Returns every contact as an IContact, synchronously.
 */
using System.Collections.Generic;

namespace BelriVo.Core.Common.Contacts {
	public interface IContacts
	{
		IEnumerable<IContact> GetAllContacts();
	}
}
