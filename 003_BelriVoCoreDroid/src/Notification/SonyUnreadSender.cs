/*
 * Writes the badge count as a row in the Sony badge content provider. The constructor checks once
 * whether that provider exists; without it, each send does nothing and reports success.
 */
using Android.Content;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Droid.Content;
using Com.Sonymobile.Home.Resourceprovider;
using Android.Net;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// 通知バッジ用のSony端末向け実装
	/// </summary>
	internal class SonyUnreadSender : IPlatformUnreadSender
	{
		private const string LogTag = "SonyUnreadSender";
		private Context _context;
		private bool _providerExists;

		public SonyUnreadSender(Context context)
		{
			_context = context;
			CheckIfProviderExists();
		}

		private void CheckIfProviderExists()
		{
			using (ContentProviderClient contentProviderClient =
				_context.ContentResolver.AcquireContentProviderClient(BadgeProviderContract.ContentUri))
			{
				// Acquiring a client only tests availability: the client is closed at once, and
				// the result is kept for the instance's lifetime.
				_providerExists = contentProviderClient != null;
				contentProviderClient?.Close();
			}
		}

		/// <inheritdoc />
		public bool SendUnreadMessageCountBroadcast(int unreadCount)
		{
			if (!_providerExists)
			{
				return true;
			}

			PackageManagerWrapper wrapper = new PackageManagerWrapper(_context.PackageManager);
			string mainActivityName = wrapper.GetMainActivityName(_context.PackageName);
			if (mainActivityName == null)
			{
				// A missing launcher activity name stops the insert and reports failure.
				return false;
			}
			InsertBadgeCount(unreadCount, _context.PackageName, mainActivityName);
			return true;
		}

		private void InsertBadgeCount(int badgeCount, string packageName, string activityName)
		{
			ContentValues contentValues = new ContentValues();
			contentValues.Put("badge_count", badgeCount);
			contentValues.Put("package_name", packageName);
			contentValues.Put("activity_name", activityName);
			try
			{
				// An IllegalArgumentException from the insert is swallowed, so the send still
				// returns true.
				Uri uri = _context.ContentResolver.Insert(BadgeProviderContract.ContentUri, contentValues);
			}
			catch (Java.Lang.IllegalArgumentException)
			{
			}
		}
	}
}
