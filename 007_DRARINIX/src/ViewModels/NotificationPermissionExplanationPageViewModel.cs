/*
 * Shows the notification permission alert as soon as this page's view model is created: both
 * constructors store the navigation handler and start Initialize, which after a short delay
 * resolves the dialog from the global container and passes it the navigation service, the handler
 * and four localized strings.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Resources;
using DRARINIX.Utility;
using Plugin.InputKit.Shared;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.UI;
using Unity;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;

namespace DRARINIX.ViewModels
{
	public class NotificationPermissionExplanationPageViewModel : CustomNavigationViewModelBase, IDisposable
	{
		#region Constructor
		public NotificationPermissionExplanationPageViewModel(INavigationService navigationService, INavigationHandler navigationHandler)
		: base(navigationService)
		{
			_navigationHandler = navigationHandler;
			Initialize();
		}
		internal NotificationPermissionExplanationPageViewModel(INavigationHandler navigationHandler)
		{
			_navigationHandler = navigationHandler;
			Initialize();
		}
		/// <summary>
		/// Being async void, it returns to the constructor at the first await, so the dialog is
		/// resolved and shown only after construction finishes, and its exceptions cannot be caught
		/// by the caller.
		/// </summary>
		internal async void Initialize()
		{
			await Task.Delay(50);

			var dialog = DependencyManager.Instance.Container.Resolve<INotificationPermissionAlertDialog>();

			dialog.ShowAlertDialog
			(
				NavigationService,
				_navigationHandler,
				DrarinixResources.NotificationPermissionDialogTitle,		// Title of alert dialog
				DrarinixResources.NotificationPermissionDialogMessage,		// Message
				DrarinixResources.NotificationPermissionDialogSettingButton,// Accept button
				DrarinixResources.NotificationPermissionDialogSkipButton	// Cancel Button
			);
		}
		#endregion

		#region IDisposable interface methods
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Guards against disposing _disposable twice; the finalizer passes false and leaves
			// managed resources alone.
			if (_disposed)
			{
				return;
			}

			_disposed = true;

			if (disposing)
			{
				// Dispose managed resources.
				_disposable.Dispose();
			}
		}

		~NotificationPermissionExplanationPageViewModel()
		{
			Dispose(false);
		}
		#endregion

		#region Private fields
		private readonly INavigationHandler _navigationHandler;
		#endregion

		protected CompositeDisposable _disposable = new CompositeDisposable();
		private bool _disposed = false;
	}
}
