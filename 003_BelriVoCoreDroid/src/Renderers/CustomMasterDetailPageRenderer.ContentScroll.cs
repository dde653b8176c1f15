using System;
using BelriVo.Core.UI.ViewModels;
using Reactive.Bindings.Extensions;
using Xamarin.Forms;

namespace BelriVo.Core.Droid.Renderers
{
    public partial class CustomMasterDetailPageRenderer
    {
        /// <summary>
        /// While the drawer's list is scrolled by touch the drawer stays open (see OnTouchScrollingChanged); the master
        /// page's DrawerPageViewModel reports the scrolling.
        /// </summary>
        private void HandleContentScrollOfMaster(MasterDetailPage page)
        {
            if (page?.Master?.BindingContext is DrawerPageViewModel viewModel)
            {
                viewModel.IsTouchScrolling
                    .Subscribe(scrolling => Device.BeginInvokeOnMainThread(() => OnTouchScrollingChanged(scrolling)))
                    .AddTo(_disposable);
            }
        }
    }
}
