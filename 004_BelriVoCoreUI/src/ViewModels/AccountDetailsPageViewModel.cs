/*
 * Shows the settings of one account and lets the user change choice items or delete the account.
 * Items and the editability flag mirror the model, and the model is disposed together with this
 * view model; the other reactive properties are handed straight through from the model. On
 * arrival, the helper may consume the navigation parameters first; otherwise a details model
 * carried in the parameters initialises the page model. Choice items open an action sheet built
 * from the item's child choices. Deletion asks for confirmation, calls the model, then either
 * shows the error or closes the page.
 */
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Setting;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.Common.Extensions;
using BelriVo.Core.Dependency;
using SkiaSharp;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Prism.AppModel;

namespace BelriVo.Core.UI.ViewModels
{
    public class AccountDetailsPageViewModel : SettingsViewModelBase, IDisposable, INavigationAware
    {
        internal IAccountDetailsPageModel _model;
        internal IAccountDetailsPageViewModelHelper _viewModelHelper;
        IPageDialogService _pageDialogService;

        public ReadOnlyReactiveCollection<SettingItemViewModel> Items { get; }
        public ReadOnlyReactiveProperty<bool> IsEditableAccount { get; }
        /// <summary>
        /// Each read returns the model's property and adds it to _disposable, so these properties
        /// are disposed with the view model.
        /// </summary>
        public ReactiveProperty<bool> IsEnableDeleteAccount => _model.IsEnableDeleteAccount.AddTo(_disposable);
        public ReactiveProperty<string> AccountAddress => _model.AccountAddress.AddTo(_disposable);
        public ReactiveProperty<bool> IsRefreshing => _model.IsRefreshing.AddTo(_disposable);
        public Command<SettingItemViewModel> ExecuteItemCommand { get; }
		public Command DeleteAccountCommand => new Command(() => { RemoveCurrentAccount(); });

		/// <summary>
		/// The factory schedules onto the synchronization context that is current when the instance
		/// is constructed, so RemoveCurrentAccount's dialogs resume on that context; construction
		/// needs such a context to exist.
		/// </summary>
		TaskFactory _taskFactory { get; } = new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());

        #region Disposable

        private bool _disposed { get; set; } = false;
        protected CompositeDisposable _disposable { get; } = new CompositeDisposable();

        #endregion


		/// <summary>
		/// The parameterless constructor leaves the model, the helper and the commands unset; the
		/// attribute asks the Xamarin linker to keep it whenever the type is kept.
		/// </summary>
		[Preserve(Conditional = true)]
        public AccountDetailsPageViewModel() { }

        public AccountDetailsPageViewModel(INavigationService navigationService,
                                           IPageDialogService pageDialogService,
                                           IAccountDetailsPageModel model,
                                           IAccountDetailsPageViewModelHelper viewModelHelper)
            : base(navigationService, pageDialogService)
        {
            _pageDialogService = pageDialogService;
            _model = model;
            // Registering the model here means disposing this view model also disposes the model.
            _model.AddTo(_disposable);

            _viewModelHelper = viewModelHelper;

            Items = _model.Items.
                          ToReadOnlyReactiveCollection(m => new SettingItemViewModel(m)).
                          AddTo(_disposable);

            IsEditableAccount = _model.IsEditableAccount.
                                ToReadOnlyReactiveProperty().
                                AddTo(_disposable);

           

            ExecuteItemCommand = new Command<SettingItemViewModel>(ExecuteItem);

            // The helper is given the navigation service and the model only after Items and the
            // commands exist.
            _viewModelHelper.Init(NavigationService, _model);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
            // A true result means the helper has handled the parameters, and the model is not
            // re-initialised.
            if (_viewModelHelper.DispatchOnNavigatedTo(parameters))
            {
                return;
            }

			var accountDetailsPage = parameters.GetAccountDetailsPageModel();
			// Without a details model in the parameters, the page keeps its current state.
			if (accountDetailsPage != null) 
			{
				_model.Init(accountDetailsPage);
			}
			
		}

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

		protected override async Task TouchedChoiceItemAction(SettingItemModel item)
		{
			//UWPだと必ず呼ばないと入れ替わっていく
			await base.TouchedChoiceItemAction(item);

			var settingItemChoices = await item.MakeChildChoiceItems();

			// Each child choice becomes a button whose callback applies that choice to the item;
			// the cancel button only dismisses the sheet.
			var buttons = settingItemChoices.Select(choiceItem => ActionSheetButton.CreateButton(choiceItem.ItemTitle, async () =>
			{
				await item.ExecuteSelectedChoiceItem(item, choiceItem);
			})).ToList();

			buttons.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, () =>
			{
			}));

			await PageDialogService.DisplayActionSheetAsync(item.Title, buttons.ToArray());
		}

        #region Disposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
            }

            // The helper is disposed on both paths and receives the disposing flag, so it can tell
            // explicit disposal from finalization.
            _viewModelHelper.Dispose(disposing);
        }

        ~AccountDetailsPageViewModel()
        {
            Dispose(false);
        }

        #endregion

        void RemoveCurrentAccount()
        {
			// StartNew with an async lambda produces a nested task that is not awaited, so this
			// method returns before the dialog closes; the lambda's awaits resume on the captured
			// context.
			_taskFactory.StartNew(async () => 
			{
				var result = await _pageDialogService.DisplayAlertAsync(null, AppResources.AccountDeleteConfirmAlertMessage, AppResources.Delete, AppResources.Cancel);

				// The result is true only when the user picks the Delete button.
				if (result)
				{
					var removeResult = await _model.RemoveCurentAccountAsync();

					// On failure the error text is shown and the page stays open; only success
					// closes it.
					if (removeResult.IsSuccess == false)
					{
						QLMessage.Show(removeResult.GetErrorString());
					}
					else
					{
						Close();
					}
				}
			});
        }
	}
}
