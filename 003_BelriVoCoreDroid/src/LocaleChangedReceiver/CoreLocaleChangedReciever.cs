/*
 * Handles the system locale-change broadcast by calling OnLocaleChanged on the platform and folder
 * notification services resolved from the shared dependency container; a broadcast with any other
 * action does nothing.
 */
using Android.Content;
using System;
using BelriVo.Core.Notification;
using Unity;
using BelriVo.Core.Dependency;
using BelriVo.Core.Common.Notification;

namespace BelriVo.Core.Droid.LocaleChangedReceiver
{
    public class CoreLocaleChangedReciever : BroadcastReceiver
    {
        [System.Security.SecuritySafeCritical]
        public override void OnReceive(Context context, Intent? intent)
        {
            // The intent is assumed non-null here.
            if (Intent.ActionLocaleChanged.Equals(intent!.Action))
            {
                DependencyManager.Instance.Container.Resolve<IPlatformNotificationService>().OnLocaleChanged();
                DependencyManager.Instance.Container.Resolve<IFolderNotificationService>().OnLocaleChanged();
            }
        }
    }
}
