/*
 * Implements ISynapseWrapper by forwarding each call to the static Synapse and SynapseAnalytics
 * entry points of the library. The two internal callback classes adapt the library's Java callback
 * interfaces to .NET Action delegates, so callers of LoadList and LoadUnreadNotification get their
 * results through plain delegates.
 */
using Android.Content;
using BelriVo.Core.Logging;
using System;
using System.Collections.Generic;
using Android.App;
using Com.Mellelin.Synapse.Drarinix.Android.Library;
using Java.Lang;

namespace DRARINIX.Common.Droid.SideMenu
{
    public class SynapseWrapper : ISynapseWrapper
    {
        public SynapseAppItem LaunchApp(SynapseAppItem item, Activity activity)
        {
            return Synapse.LaunchApp(item, activity);
        }

        public void LoadList(Context context, Action<IList<SynapseAppItem>> resultCallback)
        {
            Synapse.LoadList(context, new DelegateSynapseListCallback(resultCallback));
        }

        public void LoadUnreadNotification(Context context, Action<int> resultCallback)
        {
            Synapse.LoadUnreadNotification(context, new DelegateSynapseNotificationCallback(resultCallback));
        }

        public void SendAnalytics(Context context)
        {
            SynapseAnalytics.Send(context);
        }

        public void TrackSideMenuOpenedEvent(Context context)
        {
            SynapseAnalytics.TrackSideMenuOpenedEvent(context);
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so an instance can cross into Java as an ISynapseListCallback;
    /// OnLoadingListFinished passes the item list straight to the stored delegate.
    /// </summary>
    internal class DelegateSynapseListCallback : Java.Lang.Object, ISynapseListCallback
    {
        private Action<IList<SynapseAppItem>> _callback;

        internal DelegateSynapseListCallback(Action<IList<SynapseAppItem>> callback)
        {
            _callback = callback;
        }

        public void OnLoadingListFinished(IList<SynapseAppItem> items)
        {
            _callback(items);
        }
    }

    /// <summary>
    /// The same adapter for unread notifications: the count the library reports is handed unchanged
    /// to the stored delegate.
    /// </summary>
    internal class DelegateSynapseNotificationCallback : Java.Lang.Object, ISynapseNotificationCallback
    {
        private Action<int> _callback;

        internal DelegateSynapseNotificationCallback(Action<int> callback)
        {
            _callback = callback;
        }

        public void OnLoadingNotificationFinished(int unreadCount)
        {
            _callback(unreadCount);
        }
    }

}
