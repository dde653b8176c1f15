using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Com.Mellelin.Synapse.Drarinix.Android.Library;

namespace DRARINIX.Common.Droid.SideMenu
{
    public interface ISynapseWrapper
    {
        SynapseAppItem LaunchApp(SynapseAppItem item, Activity activity);

        void LoadList(Context context, Action<IList<SynapseAppItem>> resultCallback);

        void LoadUnreadNotification(Context context, Action<int> resultCallback);

        void SendAnalytics(Context context);

        void TrackSideMenuOpenedEvent(Context context);
    }
}
