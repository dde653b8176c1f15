using Android.Content;
using BelriVo.Core.Services;

namespace BelriVo.Core.Droid.Services
{
	/// <summary>
	/// Puts text on the device's clipboard as a plain-text clip, labelled with the title when one is
	/// given, and reads the text of the clip there.
	/// </summary>
	public class ClipboardService_Android : IClipboardService
	{
		private static ClipboardManager Clipboard =>
			(ClipboardManager)global::Android.App.Application.Context.GetSystemService(Context.ClipboardService);

		public void CopyToClipboardString(string stringToCopy, string title = null)
		{
			Clipboard.PrimaryClip = ClipData.NewPlainText(title ?? "", stringToCopy);
		}

		public string StringFromClipboard()
		{
			var clip = Clipboard.PrimaryClip;
			return clip == null || clip.ItemCount == 0 ? null : clip.GetItemAt(0).Text;
		}
	}
}
