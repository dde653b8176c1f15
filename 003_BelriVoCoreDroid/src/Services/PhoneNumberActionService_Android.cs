using Android.Content;
using BelriVo.Core.Services;

namespace BelriVo.Core.Droid.Services
{
	/// <summary>
	/// Opens the dialer with the number filled in (ACTION_DIAL: the user places the call). It starts
	/// from the application context, so the intent needs the NewTask flag; with no dialer on the
	/// device nothing opens.
	/// </summary>
	public class PhoneNumberActionService_Android : IPhoneNumberActionService
	{
		private const string LogTag = "PhoneNumberActionService_Android";

		public void MakeCall(string PhoneNumber)
		{
			var intent = new Intent(Intent.ActionDial, global::Android.Net.Uri.Parse("tel:" + PhoneNumber))
				.AddFlags(ActivityFlags.NewTask);
			try
			{
				global::Android.App.Application.Context.StartActivity(intent);
			}
			catch (ActivityNotFoundException e)
			{
				Logging.Logging.Error(LogTag, "MakeCall: no dialer", e);
			}
		}
	}
}
