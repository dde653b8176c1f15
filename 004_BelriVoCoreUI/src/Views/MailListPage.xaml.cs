/*
 * Hosts a list view whose footer is built in code, and links the page to its bound view model and
 * to a sibling tab page. Appear and disappear events go to the view model, along with whether this
 * is the first appearance. Back and up presses first end selection mode if it is on. Navigation
 * calls arriving here are relayed to SiblingPage, and destruction disposes the bound context once.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using Prism.Navigation;
using System.Reactive.Disposables;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Utility;

namespace BelriVo.Core.UI.Views
{
    public partial class MailListPage : ContentPage, IDestructible, INavigateUpHandler, IPageChangedHandler, IDisposable, ITabbedPageChild, INavigationAware
    {
        private bool _disposed { get; set; }

        /// <summary>
        /// Set from outside; cleared on dispose so this page stops referencing the sibling.
        /// </summary>
        public ITabbedPageChild SiblingPage { get; set; }

        public MailListPage()
        {
            InitializeComponent();
            // The list footer is built in code by its template loader.
            var footerTemplate = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)footerTemplate).LoadTemplate = new FooterTemplateLoader { parentValues = new object[] { footerTemplate, MailListView, this } }.LoadDataTemplate;
            MailListView.FooterTemplate = footerTemplate;
        }

        private readonly PageChangedHandlerHelper _pageChangedHandlerHelper = new PageChangedHandlerHelper();

        public void OnPageAppeared()
        {
            // The helper's result tells the view model whether this is the first appearance.
            var isFirstAppearing = _pageChangedHandlerHelper.OnPageAppeared();
            (BindingContext as MailListPageViewModel)?.OnPageAppeared(this, isFirstAppearing);
        }
        public void OnPageDisappeared()
        {
            _pageChangedHandlerHelper.OnPageDisappeared();
            (BindingContext as MailListPageViewModel)?.OnPageDisappeared(this);
        }

        public void Destroy()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // Guards repeated calls, such as Destroy followed by Dispose, so the bound context is
            // disposed at most once.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            // The finalizer passes false, so only an explicit Dispose touches the binding context
            // and the sibling reference.
            if (disposing)
            {
                // Dispose Managed Resources
                (BindingContext as IDisposable)?.Dispose();
                SiblingPage = null;
            }
        }
        ~MailListPage()
        {
            Dispose(false);
        }
        
        /// <summary>
        /// When selection mode is active, the press only ends it and reports the press as handled;
        /// otherwise default back handling runs.
        /// </summary>
        protected override bool OnBackButtonPressed() => FinishSelectionMode() || base.OnBackButtonPressed();

        public virtual bool OnNavigateUpButtonPressed()
        {
            // Inside the tabbed container, an up press that does not end selection mode goes to
            // the container; elsewhere it acts as a back press.
            if (Parent is MailListTabbedPage p)
                return FinishSelectionMode() || p.OnNavigateUpButtonPressed();
            return OnBackButtonPressed();
        }

        public bool FinishSelectionMode()
        {
            if (BindingContext is IMultipleSelection multi)
            {
                if (multi.IsSelectionMode.Value)
                {
                    multi.FinishSelectionMode();
                    return true;
                }
            }
            return false;
        }
        public void OnSiblingNavigatingTo(NavigationParameters parameters) => this.InvokeViewModelOnNavigatingTo(parameters);
        public void OnSiblingNavigatedTo(NavigationParameters parameters) => this.InvokeViewModelOnNavigatedTo(parameters);
        public void OnSiblingNavigatedFrom(NavigationParameters parameters) => this.InvokeViewModelOnNavigatedFrom(parameters);

        /// <summary>
        /// Events received here go to the sibling tab, whose OnSibling handlers above pass them to
        /// the InvokeViewModel helpers.
        /// </summary>
        public void OnNavigatedFrom(NavigationParameters parameters) => SiblingPage?.OnSiblingNavigatedFrom(parameters);
        public void OnNavigatedTo(NavigationParameters parameters) => SiblingPage?.OnSiblingNavigatedTo(parameters);
        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }
    }
}
