/*
 * A tab page that passes its appear and disappear events to its view model, along with a
 * first-appearance flag from a helper. On destruction it disposes its view model. Back and up
 * presses first end the view model's selection mode when it is active. Navigation callbacks go to
 * the sibling tab page, and sibling callbacks go to this page's own view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Views {
	public partial class MailGroupPage : ContentPage, IDestructible, INavigateUpHandler, IPageChangedHandler, ITabbedPageChild {
		/// <summary>
		/// Lets repeated Destroy or Dispose calls return without doing anything.
		/// </summary>
		bool _disposed { get; set; } = false;

		public ITabbedPageChild SiblingPage { get; set; }


		PageChangedHandlerHelper _pageChangedHandlerHelper = new PageChangedHandlerHelper();

		public void OnPageAppeared() {
			// The helper tracks whether this is the page's first appearance, and the view model
			// receives that flag.
			var IsFirstAppearing = _pageChangedHandlerHelper.OnPageAppeared();

			(BindingContext as MailGroupPageViewModel)?.OnPageAppeared(IsFirstAppearing);
		}

		public void OnPageDisappeared() {
			_pageChangedHandlerHelper.OnPageDisappeared();

			(BindingContext as MailGroupPageViewModel)?.OnPageDisappeared();
		}

		public void Destroy() {
			Dispose();
		}

		#region IDisposable Support
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing) {
			if (_disposed) { return; }

			_disposed = true;

			// The finalizer passes false, so only an explicit Dispose disposes the view model and
			// drops the sibling reference.
			if (disposing) {
				//マネージド状態を破棄します (マネージドオブジェクト)。
				(BindingContext as IDisposable)?.Dispose();

				SiblingPage = null;
			}
		}

		~MailGroupPage() {
			Dispose(false);
		}
		#endregion


		protected override bool OnBackButtonPressed() {
			// If selection mode was ended, the press is consumed and base handling is skipped.
			return FinishSelectionMode() || base.OnBackButtonPressed();
		}

		public bool OnNavigateUpButtonPressed() {
			if (Parent is MailListTabbedPage parentTabbedPage) {
				// Inside a MailListTabbedPage, an active selection mode is ended first; otherwise
				// the tabbed page decides.
				return FinishSelectionMode() || parentTabbedPage.OnNavigateUpButtonPressed();
			} else {
				return base.OnBackButtonPressed();
			}
		}

		public bool FinishSelectionMode() {
			if (BindingContext is IMultipleSelection ms) {
				if (ms.IsSelectionMode.Value) {
					ms.FinishSelectionMode();

					return true;
				}
			}
			return false;
		}

		#region INavigationAware
		// 親タブが既に読み込まれている状態で初期化と同時にタブに切り替えるために
		// IViewAwareNavigationでの遷移、OnNavigated****では遷移時の通知を行えないので
		// そういうメソッドをインターフェース上に用意しておく
		public void OnSiblingNavigatingTo(NavigationParameters parameters) {
			this.InvokeViewModelOnNavigatingTo(parameters);
		}

		public void OnSiblingNavigatedTo(NavigationParameters parameters) {
			this.InvokeViewModelOnNavigatedTo(parameters);
		}

		public void OnSiblingNavigatedFrom(NavigationParameters parameters) {
			this.InvokeViewModelOnNavigatedFrom(parameters);
		}

		public void OnNavigatedFrom(NavigationParameters parameters) {
			// Navigation events arriving here are passed on to the sibling page; OnNavigatingTo
			// does nothing.
			SiblingPage?.OnSiblingNavigatedFrom(parameters);
		}

		public void OnNavigatedTo(NavigationParameters parameters) {
			SiblingPage?.OnSiblingNavigatedTo(parameters);
		}

		public void OnNavigatingTo(NavigationParameters parameters) {

		}
		#endregion
	}
}
