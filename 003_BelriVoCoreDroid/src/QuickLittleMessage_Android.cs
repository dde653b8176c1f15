/*
 * Shows toast messages from any thread by posting them to the Android main looper.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace BelriVo.Core.Droid
{
	public class QuickLittleMessage_Android : IQuickLittleMessage
	{
		[System.Security.SecuritySafeCritical]
		public void Show(string text, QuickLittleMessageLength length)
		{
			// Binding the handler to MainLooper runs the toast on the UI thread even when Show is
			// called from a background thread.
			Handler handler = new Handler(Looper.MainLooper);
			handler.Post(() =>
			{
				ToastLength toastLength = ConvertToToastLength(length);
				Toast.MakeText(global::Android.App.Application.Context, text, toastLength).Show();
			});
		}

		[System.Security.SecuritySafeCritical]
		internal ToastLength ConvertToToastLength(QuickLittleMessageLength length)
		{
			switch (length)
			{
			case QuickLittleMessageLength.SHORT:
				return ToastLength.Short;

			case QuickLittleMessageLength.LONG:
				return ToastLength.Long;

			// Values other than SHORT or LONG throw here; from Show this happens in the posted
			// callback, not in the caller.
			default:
				throw new ArgumentException();
			}
		}
	}
}
