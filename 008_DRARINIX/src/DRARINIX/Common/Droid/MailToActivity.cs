/*
 * Base activity for mail-to launches. It adds app-specific layouts, navigation and a SIM check on
 * each resume. It creates the app with an Android initializer. It routes to an error page instead
 * of the main page when the account database was recovered. It implements IMessageDialog by
 * showing a MessageDialogFragment, so it can be registered with BackupSizeOverReceiver.
 */
using System;
using System.Threading.Tasks;
using Android.Content.PM;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid;
using BelriVo.Core.UI;
using Xamarin.Forms.Platform.Android;
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core;
using DRARINIX.Common.Droid.Utility;
using DRARINIX.Resources;
using Unity;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// メーラー共通メールtoアクティビティ抽象クラス
    /// </summary>
    public abstract class MailToActivity : CoreMailToActivity, IMessageDialog
    {
        private DeviceUtil _deviceUtil;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Created here because Android calls OnCreate before OnResume, which uses it.
            _deviceUtil = new DeviceUtil(this);
        }

        protected override async void OnResume()
        {
            base.OnResume();
            // OnResume is async void, so the lifecycle call returns before the SIM check finishes.
            await CheckSimStateAsync();
        }

        protected override BelriVo.Core.UI.App NewApp()
        {
            return new App(new AndroidInitializer(this));
        }

        protected override void NavigateToMainPage()
        {
            var recoverer = DependencyManager.Instance.Container.Resolve<IAccountRecoverer>();
            // The error page navigation is not awaited, and the return keeps the base navigation
            // from also running.
            if (recoverer.IsRecovered())
            {
                FormsApp.Navigation.NavigateAsync("/NavigationPage/AccountDbRecoveredErrorPage");
                return;
            }

            base.NavigateToMainPage();
        }

        protected override void InitializeLayoutResources()
        {
            TabLayoutResource = Resource.Layout.drarinix_tabbar;
            ToolbarResource = Resource.Layout.drarinix_toolbar;
        }

        public void ShowMessageDialog(string message)
        {
            // A dialog that is already showing keeps its own message and this one is dropped.
            MessageDialogFragment.ShowMessageDialog(this.FragmentManager, message);
        }
        
        /// <summary>
        /// SIMの状態に合わせてアプリを起動
        /// </summary>
        protected virtual async Task CheckSimStateAsync()
        {
            await _deviceUtil.CheckSimStateAsync((App)FormsApp, FragmentManager);
        }
    }
}
