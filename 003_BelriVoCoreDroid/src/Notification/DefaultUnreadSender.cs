/*
 * Sends the unread count to the launcher as a badge broadcast. The intent carries the count, this
 * app's package name and its launcher activity name; if that activity name cannot be found,
 * nothing is sent.
 */
using Android.Content;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Droid.Content;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// 通知バッジ用のデフォルトのブロードキャスト実装
	/// </summary>
	internal class DefaultUnreadSender : IPlatformUnreadSender
	{
		private const string LogTag = "DefaultUnreadSender";

		internal const string ActionBadgeUpdate = "android.intent.action.BADGE_COUNT_UPDATE";
		internal const string ExtraKeyBadgeCount = "badge_count";
		internal const string ExtraKeyPackageName = "badge_count_package_name";
		internal const string ExtraLeyActivityName = "badge_count_class_name";
		Context _context;

		public DefaultUnreadSender(Context context)
		{
			_context = context;
		}

		/// <inheritdoc />
		public bool SendUnreadMessageCountBroadcast(int unreadCount)
		{
			PackageManagerWrapper wrapper = new PackageManagerWrapper(_context.PackageManager);
			// Uses the context's real package manager, while the overload below accepts any
			// wrapper, so the activity lookup can be replaced.
			return SendUnreadMessageCountBroadcast(unreadCount, wrapper);
		}

		/// <summary>
		/// ブロードキャストはここから送信
		/// </summary>
		public bool SendUnreadMessageCountBroadcast(int unreadCount, IPackageManagerWrapper packageManager)
		{
			Intent intent = CreateUnreadMessageCountIntent(unreadCount, packageManager);
			if (intent == null)
			{
				return false;
			}
			_context.SendBroadcast(intent);
			return true;
		}

		internal Intent CreateUnreadMessageCountIntent(int unreadCount, IPackageManagerWrapper packageManager)
		{
			Intent intent = new Intent(ActionBadgeUpdate);
			intent.PutExtra(ExtraKeyBadgeCount, unreadCount);
			intent.PutExtra(ExtraKeyPackageName, _context.PackageName);
			string mainActivityName = packageManager.GetMainActivityName(_context.PackageName);
			// The name is null when the package is unknown or none of its declared activities
			// matches a launcher entry; the caller then sends nothing and returns false.
			if (mainActivityName == null)
			{
				return null;
			}
			intent.PutExtra(ExtraLeyActivityName, mainActivityName);
			return intent;
		}
	}
}
