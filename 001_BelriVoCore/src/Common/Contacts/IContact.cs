/*
 * A read-only contact: display name, family, given and middle names with their phonetic forms,
 * lists of mail addresses and phone numbers, and a photo stream.
 */
using System.Collections.Generic;
using System.IO;

namespace BelriVo.Core.Common.Contacts {
	public interface IContact
	{
		string DisplayName { get; }
		string FamilyName { get; }
		string GivenName { get; }
		string MiddleName { get; }
		string PhoneticFamilyName { get; }
		string PhoneticGivenName { get; }
		string PhoneticMiddleName { get; }
		IList<string> MailAddresses { get; }
		IList<string> PhoneNumbers { get; }

		Stream GetPhotoStream();
	}
}
