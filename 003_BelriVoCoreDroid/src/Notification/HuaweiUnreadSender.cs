/*
 * Sets the badge count through a launcher content provider instead of a broadcast. It looks up
 * this app's launcher activity, then calls the provider's change_badge method with a bundle that
 * holds the package, the class and the count.
 */
using Android.Content;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Droid.Content;
using Android.Runtime;
using Android.Net;
using Android.OS;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// 通知バッジ用の華為向け実装
	/// </summary>
	internal class HuaweiUnreadSender : IPlatformUnreadSender
	{
		Context _context;

		private const string LogTag = "HuaweiUnreadSender";
		private const string BadgeUpdateUri = "content://com.huawei.android.launcher.settings/badge/";

		private const string ExtraKeyBadgeCount = "badgenumber";
		private const string ExtraKeyPackageName = "package";
		private const string ExtraLeyActivityName = "class";
		private const string CallMethod = "change_badge";

		public static readonly string DeviceBrandName = "HUAWEI";

		public HuaweiUnreadSender(Context context)
		{
			_context = context;
		}

		/// <inheritdoc />
		public bool SendUnreadMessageCountBroadcast(int unreadCount)
		{
			PackageManagerWrapper wrapper = new PackageManagerWrapper(_context.PackageManager);
			string mainActivityName = wrapper.GetMainActivityName(_context.PackageName);
			// Without a launcher activity name, the provider is never called and false is
			// returned.
			if (mainActivityName == null)
			{
				return false;
			}
			CallChangeBadge(unreadCount, _context.PackageName, mainActivityName);
			return true;
		}

		private void CallChangeBadge(int badgeCount, string packageName, string activityName)
		{
			Bundle bundle = new Bundle();
			bundle.PutString(ExtraKeyPackageName, packageName);
			bundle.PutString(ExtraLeyActivityName, activityName);
			bundle.PutInt(ExtraKeyBadgeCount, badgeCount);
			try
			{
				// An IllegalArgumentException from the provider call is swallowed, so the caller
				// still gets true even when the badge was not changed.
				_context.ContentResolver.Call(Uri.Parse(BadgeUpdateUri), CallMethod, null, bundle);
			}
			catch (Java.Lang.IllegalArgumentException)
			{
			}
		}
	}
}
