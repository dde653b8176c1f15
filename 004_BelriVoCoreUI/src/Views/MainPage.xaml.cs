using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Views
{
    public partial class MainPage : ContentPage, IDestructible, INavigateUpHandler, IPageChangedHandler, IDisposable
    {
        private bool _disposed { get; set; }

        public MainPage()
        {
            PerformanceLogger.LogR("MainPage() [start]");

            InitializeComponent();
            // Removing the handler before adding it keeps OnAppearing attached exactly once, so it
            // runs once per appearance.
            Appearing -= OnAppearing;
            Appearing += OnAppearing;

            PerformanceLogger.LogR("MainPage() [end]");
        }
        
        private async void OnAppearing(object sender, EventArgs e)
        {
           // load banner ad
           var config =  DependencyManager.Instance.Container.Resolve<Common.Config.IApplicationConfiguration>();
           // The banner shows only when the configuration flag is on and the stored settings ask
           // for ads; otherwise it stays hidden.
           if (config.IsEnableBannarAd)
           {
               // The visibility is set only after the settings load finishes, so the banner may
               // change after the page is already visible.
               ISettings settings = await new CommonDataStore().GetSettingsDataAsync();
               MainAdsBannerView.IsVisible = settings.IsShowAds;
           }
           else 
           {
               MainAdsBannerView.IsVisible = false;
           }
        }
        
        #region Disposable

        public void Destroy()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag turns repeated calls into no-ops; a call from the finalizer passes
        /// false and leaves the view model alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                (BindingContext as IDisposable)?.Dispose();
            }
        }

        ~MainPage()
        {
            Dispose(false);
        }

        #endregion

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Opens the drawer, and returning true marks the press as handled.
        /// </summary>
        public bool OnNavigateUpButtonPressed()
        {
            SetDrawerPresented(true);
            return true;
        }

        public void OnPageAppeared()
        {
            SetDrawerGestureEnabled(true);
            
            // remove previous pages
            var pages = Navigation.NavigationStack?.ToList();
            // The copy drops the top entry, taken to be this page, so only the earlier pages
            // remain.
            pages?.Remove(pages.Last());

            // Earlier pages are removed only when more than one is left: a stack of [A, B, Main]
            // drops A and B, while [A, Main] is kept.
            if (pages?.Count > 1)
            {
                foreach (var page in pages)
                {
                    Navigation.RemovePage(page);
                }
            }

            (BindingContext as MainPageViewModel)?.OnPageAppeared(this);
        }

        /// <summary>
        /// Drawer swipes stay on only while this page is shown.
        /// </summary>
        public void OnPageDisappeared()
        {
            SetDrawerGestureEnabled(false);
            (BindingContext as MainPageViewModel)?.OnPageDisappeared();
        }

        private void SetDrawerPresented(bool presented)
        {
            // The drawer state lives in the view model bound two levels up; with any other
            // binding, nothing changes.
            RootPageViewModel page = Parent?.Parent?.BindingContext as RootPageViewModel;
            if (page != null)
            {
                page.IsPresented.Value = presented;
            }
        }

        private void SetDrawerGestureEnabled(bool enabled)
        {
            RootPageViewModel page = Parent?.Parent?.BindingContext as RootPageViewModel;
            if (page != null)
            {
                page.IsGestureEnabled.Value = enabled;
            }
        }
    }
}
