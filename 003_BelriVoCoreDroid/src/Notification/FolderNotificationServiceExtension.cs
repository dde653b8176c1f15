/*
 * Builds the string ids for per-folder notification channels and per-account channel groups by
 * appending the numeric id to a fixed prefix. It also recovers the account id from a channel group
 * id. Folders, accounts and raw folder ids all produce matching strings through these extension
 * methods.
 */
using System;
using Android.OS;
using AndroidX.Core.App;
using Android.App;
using System.Reactive.Linq;
using NotificationChannelCompat = AndroidX.Core.App.NotificationChannelCompat;
using BelriVo.Core.Notification;
using BelriVo.Core.DataStore;
using BelriVo.Core.Common;

namespace BelriVo.Core.Droid.Notification
{
    static class FolderNotificationServiceExtension
    {
        const string ChannelGroupIdPrefix = "notification_channel_group_folder_";
        const string ChannleIdPrefix = "FOLDER_";

        static string AccountIdToNotificationGroupId(int accountId)
        {
            // Example: account 3 gives "notification_channel_group_folder_3".
            return ChannelGroupIdPrefix + accountId.ToString();
        }

        static string FolderIdToNotificationId(long folderId)
        {
            // Example: folder 42 gives "FOLDER_42".
            return ChannleIdPrefix + folderId.ToString();
        }

        internal static string ToFolderNotificationGroupId(
            this IFolder folder) => AccountIdToNotificationGroupId(folder.AccountId);

        public static string ToFolderNotificationId(
            this IFolder folder) => FolderIdToNotificationId(folder.FolderId);
        public static string ToFolderNotificationId(
            this long folderId) => FolderIdToNotificationId(folderId);

        public static string ToFolderNotificationGroupId(
            this IAccount account) => AccountIdToNotificationGroupId(account.AccountId);

        /// <summary>
        /// Returns null when the group id lacks the prefix or the rest is not a number, as with a
        /// suffix of "abc". Account 3's group id parses back to 3.
        /// </summary>
        public static long? FindFolderNotificationGroupAccountId(this NotificationChannelGroup group)
        {
            if (group.Id.StartsWith(ChannelGroupIdPrefix))
            {
                var accountId = group.Id.Substring(ChannelGroupIdPrefix.Length);
                if (long.TryParse(accountId, out var parsedAccountId))
                {
                    return parsedAccountId;
                }
            }
            return null;
        }
    }
}
