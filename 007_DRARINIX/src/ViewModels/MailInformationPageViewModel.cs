/*
 * Backs a page that shows mail account details: six reactive properties are read straight from an
 * injected page model, which is loaded with a new AccountManager each time the page is navigated
 * to. A command opens an action sheet titled with the mail address, and its copy button hands the
 * copying to the model. The model and each property the view reads are collected in one
 * CompositeDisposable, which the dispose pattern releases once.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Unity;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using DRARINIX.Models;
using BelriVo.Core.Utility;
using BelriVo.Core;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Resources;

namespace DRARINIX.ViewModels
{
	public class MailInformationPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable
	{
		#region Definitions
		private const string LogTag = nameof(MailInformationPageViewModel);
		#endregion

		#region Fields
		private IMailInformationPageModel _model;
		private IPageDialogService _pageDialogService;

		/// <summary>
		/// Each read returns the model's own property and adds it to _disposable again, so whatever
		/// the view binds is disposed along with this view model.
		/// </summary>
		public ReactiveProperty<string> MailAddress => _model.MailAddress.AddTo(_disposable);
		public ReactiveProperty<double> SizeRatioValue => _model.SizeRatioValue.AddTo(_disposable);
		public ReactiveProperty<string> StorageUsageDetails => _model.StorageUsageDetails.AddTo(_disposable);
		public ReactiveProperty<double> NumOfMailsRatioValue => _model.NumOfMailsRatioValue.AddTo(_disposable);
		public ReactiveProperty<string> NumOfMailsDetails=> _model.NumOfMailsDetails.AddTo(_disposable);
		public ReactiveProperty<string> CommunicationMethod => _model.CommunicationMethod.AddTo(_disposable);
		
		/// <summary>
		/// Hides the base class field of the same name; as a field initializer it runs before the
		/// base constructor, so it already exists when the constructor adds the model to it.
		/// </summary>
		private new CompositeDisposable _disposable = new CompositeDisposable();
		private bool _disposed { get; set; } = false;
		#endregion

		#region Commands
		public DelegateCommand CopyMailAddressToClipboardCommand { get; set; }
		#endregion

		#region Constructor
		public MailInformationPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, IMailInformationPageModel model)
			: base(navigationService)
		{
			_pageDialogService = pageDialogService;

			_model = model;
			_disposable.Add(_model);
			// The lambda awaits the action sheet, so the command finishes only after the sheet is
			// closed.
			CopyMailAddressToClipboardCommand = new DelegateCommand(async () => { await CopyMailAddressToClipboard(); });
		}
		#endregion

		#region Private methods
		private async Task CopyMailAddressToClipboard()
		{
			IActionSheetButton[] buttons = new IActionSheetButton[]
			{
				ActionSheetButton.CreateCancelButton(AppResources.Cancel, () =>	{ }),
				ActionSheetButton.CreateButton(AppResources.AddressActionCopy, new DelegateCommand(() =>
				{
					_model.CopyMailAddressToClipboard();
				})),
			};

			// The sheet's title is the current address; Cancel closes it with no action.
			await _pageDialogService.DisplayActionSheetAsync(MailAddress.Value, buttons);
		}
		#endregion

		#region INavigationAware interface methods
		public void OnNavigatedFrom(NavigationParameters parameters)
		{ }

		public void OnNavigatingTo(NavigationParameters parameters)
		{ }
		#endregion

		#region INavigatedAware interface methods
		public void OnNavigatedTo(NavigationParameters parameters)
		{
			// Runs on every arrival at the page, so the model is reinitialized with a fresh
			// AccountManager each time.
			_model.Initialize(new AccountManager());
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
			// Makes repeated calls a no-op, so the model and properties are disposed at most once;
			// the finalizer passes false and leaves them alone.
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

		~MailInformationPageViewModel()
		{
			Dispose(false);
		}
		#endregion
	}
}
