/*
 * Chooses the folder-notification implementation once, in the constructor, by OS version, and
 * stores it in the base class's _serviceImpl. Android 7.1 and earlier get a service that does
 * nothing. Later versions get an Oreo subclass that files folder notifications under one group
 * name taken from string resources.
 */
using System;
using BelriVo.Core;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Droid.Notification;
using BelriVo.Core.Logging;
using BelriVo.Core.Notification;
using Android.Content;
using Android.OS;
using Application = Android.App.Application;

namespace DRARINIX.Common.Droid.Notification
{
    public class DrarinixFolderNotificationService_Android : FolderNotificationService_Android
    {
        public DrarinixFolderNotificationService_Android(Context context, AccountManager accountManager = null)
        {
            // NMr1 is Android 7.1. Notification channels start with 8.0, so "<=" sends every
            // version without channels to the null service.
            if (Build.VERSION.SdkInt <= BuildVersionCodes.NMr1)
            {
                _serviceImpl = new NullFolderNotificationService();
                return;
            }

            _serviceImpl = new DrarinixFolderNotificationService_AndroidO(context, accountManager);
        }
    }

    /// <summary>
    /// フォルダ通知サービス（Android OReo 以降）
    /// </summary>
    internal class DrarinixFolderNotificationService_AndroidO : FolderNotificationService_AndroidO
    {
        public DrarinixFolderNotificationService_AndroidO(Context context, AccountManager accountManager = null)
            : base(context, accountManager)
        {
        }

        /// <summary>
        /// The account is ignored, so every account's folder notifications share one group name.
        /// </summary>
        protected override string DetermineGroupName(IAccount account)
        {
            return Application.Context.Resources.GetString(Resource.String.notification_group_folder_name);
        }
    }
}
