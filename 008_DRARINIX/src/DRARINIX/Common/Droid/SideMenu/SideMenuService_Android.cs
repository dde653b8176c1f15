/*
 * Implements the Android side menu on top of ISynapseWrapper: it launches apps, loads the app list
 * and the unread count by turning callbacks into tasks, sends analytics, and returns fixed help
 * URLs. The store link is chosen once in the constructor from the package name.
 * LoadUnreadNotificationOnClose saves the unread count in Xamarin.Forms application properties.
 * LoadUnreadNotificationAsync then reports a count that has not changed since that save as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Com.Mellelin.Synapse.Drarinix.Android.Library;
using BelriVo.Core.Dependency;
using Java.Util;
using DRARINIX.Common.Protocol.Imap4;
using DRARINIX.SideMenu;
using Plugin.CurrentActivity;
using Unity;

namespace DRARINIX.Common.Droid.SideMenu
{
    public partial class SideMenuService_Android : ISideMenuService
    {
        private const string IntroductionBaseUrl = "https://www.mobile-carrier.example/mobile/service/smartphone/communication/email/#anc05";
        private const string OperationGuideBaseUrl = "https://www.mobile-carrier.example/mobile/service/smartphone/communication/email/mailapp";
        private const string FaqBaseUrl = "https://www.mobile-carrier.example/mobile/service/smartphone/communication/email/mailapp/#anc02";
        private const string GooglePlayAppPackageName = "com.drarinix.android.aumail";
        private const string LatestAuMarketAppBaseUrl = "appmarket://details?id=YOUR_APP_ID&referer=YOUR_REFERER_ID";
        private const string LatestGooglePlayAppBaseUrl = "http://play.google.com/store/apps/details?id=com.drarinix.android.aumail";

        // Preference için property key
        private const string PrefKeyLastUnreadCount = "LastUnreadCount";

        /// <summary>
        /// Set once: the Google Play link when the package name equals GooglePlayAppPackageName,
        /// otherwise the other market link.
        /// </summary>
        private readonly string _latestAppUrl;

        private ISynapseWrapper _synapseWrapper;

        public Action SideMenuClosed { get; set; }

        /// <summary>
        /// The public constructors fill in defaults built on Application.Context, and all of them
        /// end in the internal constructor.
        /// </summary>
        public SideMenuService_Android() : this(new SynapseWrapper(), new SideMenuContextWrapper(Application.Context))
        {
        }

        public SideMenuService_Android(ISynapseWrapper synapseWrapper) : this(synapseWrapper, new SideMenuContextWrapper(Application.Context))
        {
        }

        public SideMenuService_Android(ISideMenuContextWrapper contextWrapper) : this(new SynapseWrapper(), contextWrapper)
        {
        }

        internal SideMenuService_Android(ISynapseWrapper synapseWrapper, ISideMenuContextWrapper contextWrapper)
        {
            _synapseWrapper = synapseWrapper;
            _latestAppUrl = contextWrapper.PackageName == GooglePlayAppPackageName ? LatestGooglePlayAppBaseUrl : LatestAuMarketAppBaseUrl;
        }

        public ISideMenuItem LaunchApp(ISideMenuItem item)
        {
            var activity = CrossCurrentActivity.Current.Activity;
            // With no current activity, or no SynapseAppItem behind the item, the item is returned
            // unchanged; otherwise the launch result is wrapped in a new adapter.
            if (activity != null && item.Implementation is SynapseAppItem synapseItem)
            {
                var result = _synapseWrapper.LaunchApp(synapseItem, activity);
                return new SideMenuItem_Android(result);
            }
            else
            {
                return item;
            }
        }

        public Task<IList<ISideMenuItem>> LoadListAsync()
        {
            var taskComplete = new TaskCompletionSource<IList<ISideMenuItem>>();
            // The task completes only when the wrapper invokes the callback. Each library item is
            // wrapped in a SideMenuItem_Android.
            _synapseWrapper.LoadList(Application.Context, new Action<IList<SynapseAppItem>>(result =>
            {
                var list = result.Select(item => new SideMenuItem_Android(item)).Cast<ISideMenuItem>().ToList();
                taskComplete.SetResult(list);
            }));
            return taskComplete.Task;
        }

        public Task<int> LoadUnreadNotificationAsync()
        {
            var taskComplete = new TaskCompletionSource<int>();
            _synapseWrapper.LoadUnreadNotification(Application.Context, new Action<int>(result =>
            {
                object lastNotificationCount = 0; // 最終取得数
                // When Application.Current is null, TryGetValue is skipped and the value stays 0.
                // When the key is missing, TryGetValue sets the out value to null, so it is reset
                // to 0 for the cast below.
                if (Xamarin.Forms.Application.Current != null && Xamarin.Forms.Application.Current.Properties.TryGetValue(GetLastUnreadNotificationPropertyKey(), out lastNotificationCount) == false)
                {
                    lastNotificationCount = 0;
                }

                // The unboxing cast needs a boxed int. For example, with 3 saved, a result of 3 is
                // reported as 0 and a result of 5 as 5.
                if (result == (int)lastNotificationCount)
                {
                    result = 0;
                }

                taskComplete.SetResult(result);
            }));
            return taskComplete.Task;
        }

        public void SendAnalytics()
        {
            _synapseWrapper.SendAnalytics(Application.Context);
        }

        public void TrackSideMenuOpenedEvent()
        {
            _synapseWrapper.TrackSideMenuOpenedEvent(Application.Context);
        }

        public Task AllowEmittingAdId()
        {
            // Calls the static initializer directly instead of going through _synapseWrapper.
            return SynapseInitializer.AllowSynapseEmittingAdId(Application.Context); 
        }

        public string GetIntroductionUrl()
        {
            return IntroductionBaseUrl;
        }
        public string GetOperationGuideUrl()
        {
            return OperationGuideBaseUrl;
        }

        public string GetFaqUrl()
        {
            return FaqBaseUrl;
        }

        public string GetLatestAppUrl()
        {
            return _latestAppUrl;
        }
        public string GetLastUnreadNotificationPropertyKey()
        {
            return PrefKeyLastUnreadCount;
        }
        public void LoadUnreadNotificationOnClose()
        {
            // Saves the latest count for the next LoadUnreadNotificationAsync to compare with. It
            // expects Application.Current to be set and does not wait for the save to finish.
            _synapseWrapper.LoadUnreadNotification(Application.Context, new Action<int>(result =>
            {
                string KEY_PREF_NAME = GetLastUnreadNotificationPropertyKey();
                Xamarin.Forms.Application.Current.Properties[KEY_PREF_NAME] = result;
                Xamarin.Forms.Application.Current.SavePropertiesAsync();
            }));
        }

        public string GetMyPageUrl()
        {
            // Resolved from the container on every call, unlike the fixed URLs above.
            return DependencyManager.Instance.Container.Resolve<IAddressPortability>().MyPageUrl;
        }
    }
}
