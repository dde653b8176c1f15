/*
 * Supplies three fixed URLs for address portability and refuses every attempt to change them.
 */
using System;
namespace DRARINIX.Settings
{
	public class AddressPortabilitySetting : IAddressPortabilitySetting
	{
		public string RegistrationUrl
		{
			get
			{
				return "https://portal.example/email/po/top.html";
			}
		}


		public string MyPageUrl
		{
			get
			{
				return "https://settings.example/po/subscription/signin";
			}
		}


		public string ReProvUrl
		{
			get
			{
				return "https://settings.example/po/subscription/signin";
			}
		}

		/// <summary>
		/// Each setter throws NotSupportedException whatever the argument, so callers must not
		/// treat these URLs as configurable.
		/// </summary>
		public void SetRegistrationUrl(string url)
		{
			throw new NotSupportedException();
		}

		public void SetMyPageUrl(string url)
		{
			throw new NotSupportedException();
		}

		public void SetReProvUrl(string url)
		{
			throw new NotSupportedException();
		}
	}
}
