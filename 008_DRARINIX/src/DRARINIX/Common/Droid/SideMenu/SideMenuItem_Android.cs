/*
 * Adapts a SynapseAppItem to ISideMenuItem by forwarding every property to the wrapped item. The
 * item itself is exposed as Implementation, which SideMenuService_Android uses to pass it back to
 * the library. Disposing the adapter disposes the wrapped item, so neither should be used
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Com.Mellelin.Synapse.Drarinix.Android.Library;
using DRARINIX.SideMenu;

namespace DRARINIX.Common.Droid.SideMenu
{
    public class SideMenuItem_Android : ISideMenuItem, IDisposable
    {
        private SynapseAppItem _item;

        public SideMenuItem_Android(SynapseAppItem item)
        {
            _item = item;
        }

        public string AppName { get { return _item.AppName; } }

        public string CategoryName { get { return _item.CategoryName; } }

        public string DarkIconUrl { get { return _item.DarkIconUrl; } }

        public string Id { get { return _item.Id; } }

        public object Implementation { get { return _item; } }

        public string LastNotificationId { get { return _item.LastNotificationId; } }

        public string LightIconUrl { get { return _item.LightIconUrl; } }

        public IList<string> NotificationTextList { get { return _item.NotificationTextList; } }

        public string ServiceName { get { return _item.ServiceName; } }

        public string TargetUrl { get { return _item.TargetUrl; } }

        public string TargetUrlFallback { get { return _item.TargetUrlFallback; } }

        public int UnreadNotificationCount { get { return _item.UnreadNotificationCount; } }

        public void Dispose()
        {
            _item.Dispose();
        }
    }
}
