/*
 * Handles hardware back and navigate-up presses for a mail detail page through static helpers that
 * take the view model, so the decision needs no page instance. When the view model reports
 * navigation from a notification, the press either closes the page or goes up to
 * "MailListTabbedPage". Otherwise the base behaviour runs.
 */
using System;
using System.Linq;
using BelriVo.Core.UI.ViewModels;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BelriVo.Core.UI.Views {
	[XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class MailDetailCarouselPage : ContentPage, IDestructible, INavigateUpHandler, IDisposable {
		internal const string LogTag = "MailDetailCarouselPage";
		bool _disposed { get; set; }

		public MailDetailCarouselPage() {
			InitializeComponent();
		}

		private void Handle_Tapped( object sender, EventArgs e ) {
		}

		public void Destroy() {
			( BindingContext as IDisposable )?.Dispose();
		}

		protected override bool OnBackButtonPressed() {
			// The base handler runs only when the helper returns false.
			return OnBackButtonPressed( BindingContext as MailDetailCarouselPageViewModel, Navigation ) || base.OnBackButtonPressed();
		}

		public static bool OnBackButtonPressed( MailDetailCarouselPageViewModel viewModel, INavigation navigation ) {
			if( viewModel != null && viewModel.GetIsNavigateFromNotification() ) {
				var stackList = navigation.NavigationStack?.ToList();

				if( stackList != null && stackList.Any() ) {
					stackList.Remove( stackList.Last() );
				}

				// Without parameters, this case falls through to disposal and returns false.
				if( viewModel.GetIsOpenByNotification() ) {
					viewModel.CloseCurrentPage();
					return true;
				}
				else {
					var mailListTabbedPageParameters = viewModel.GetMailListTabbedPageParameters();

					if( mailListTabbedPageParameters != null ) {
						viewModel.NavigateToUpperPage( "MailListTabbedPage", mailListTabbedPageParameters );
						return true;
					}
				}
			}

			// Every press not consumed above disposes the view model before the base handler runs.
			viewModel?.Dispose();
			return false;
		}

		public bool OnNavigateUpButtonPressed() {
			return OnNavigateUpButtonPressed( BindingContext as MailDetailCarouselPageViewModel ) || base.OnBackButtonPressed();
		}

		public static bool OnNavigateUpButtonPressed( MailDetailCarouselPageViewModel viewModel ) {
			if( viewModel != null && viewModel.GetIsNavigateFromNotification() ) {
				// Unlike the back path, this passes the parameters even when they are null.
				viewModel.NavigateToUpperPage( "MailListTabbedPage", viewModel.GetMailListTabbedPageParameters() );
				return true;
			}

			return false;
		}
		
		public void Dispose() {
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		protected virtual void Dispose( bool disposing ) {
			// Repeated Dispose calls do nothing.
			if( _disposed ) return;

			_disposed = true;

			if( disposing ) {
				( BindingContext as IDisposable )?.Dispose();
			}
		}

		~MailDetailCarouselPage() {
			// Passing false keeps the finalizer from disposing the binding context.
			Dispose( false );
		}
	}
}
