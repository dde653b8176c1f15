/*
 * Lists the groups of account settings and lets the user start creating another account. The
 * constructor gives the model a command that closes this page, ties the model and the group
 * wrappers to disposal, and builds the commands. Each navigation to the page re-initialises the
 * model. Account creation first asks the model whether the limit allows another account. If it
 * does, the helper shows the creation page; otherwise a message is shown.
 */
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Setting;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.ViewModels
{
    public class AccountSettingsPageViewModel : SettingsViewModelBase, INavigatedAware, IDisposable
    {
        private const string LogTag = nameof(AccountSettingsPageViewModel);

        internal IAccountSettingsPageModel _model { get; }

        public ReadOnlyReactiveCollection<AccountSettingsGroupViewModel> SettingGroups { get; }
        public Command CreateAccountCommand { get; set; }
        public Command<SettingItemViewModel> ExecuteItemCommand { get; }


        #region Disposable

        private bool _disposed { get; set; } = false;
        private CompositeDisposable _diposable { get; } = new CompositeDisposable();

        #endregion


        //InitializeのコンストラクタでDIをうまく使えなかったので補助クラスでメソッドを切り出す
        private IAccountSettingsPageViewModelHelper _viewModelHelper { get; }

        public AccountSettingsPageViewModel(INavigationService navigationService,
                                            IPageDialogService pageDialogService,
                                            IAccountSettingsPageModel model,
                                            IAccountSettingsPageViewModelHelper viewModelHelper) :
                                            base(navigationService, pageDialogService)
        {
            _model = model;

            // The model receives a command that closes this page and decides itself when to run
            // it.
            _model.CompletionWithoutAccountCommand = new Command(() =>
            {
                Close();
            });

            // The model is disposed together with this view model.
            _diposable.Add(_model);

			SettingGroups = _model.SettingGroups.
				            ToReadOnlyReactiveCollection(m => new AccountSettingsGroupViewModel(m)).
				            AddTo(_diposable);

            // The async lambda becomes async void, so the command returns before the navigation
            // finishes.
            CreateAccountCommand = new Command(async () =>
            {
                await NavigateToCreateAccountPageAsync();
            });

			ExecuteItemCommand = new Command<SettingItemViewModel>(ExecuteItem);

            // The helper is assigned after the commands are built; the commands use it only when
            // they are invoked.
            _viewModelHelper = viewModelHelper;
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The model is re-initialised every time Prism reports navigation to this page, not
            // just the first time.
            _model.Initialize();
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        internal async Task NavigateToCreateAccountPageAsync()
        {
            // This limit check gates only this navigation flow; CanAddAccountAsync below forwards
            // a separate model check.
            if (await _model.CanAddMoreAccount())
            {
                await _viewModelHelper.ShowCrateAccountPageAsync(NavigationService, PageDialogService);
            }
            else
            {
                // When the limit is reached, the user gets only a message and no navigation
                // happens.
                QLMessage.Show(AppResources.CreateMaximumAccount);
            }
        }

        public Task<bool> CanAddAccountAsync()
        {
            return _model.CanAddAccountAsync();
        }

        #region Dispose

        public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The _disposed flag makes repeated calls no-ops, and the finalizer path releases nothing
		/// managed.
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
				_diposable.Dispose();

				// Each group wrapper is disposed after the collection has stopped tracking the
				// model.
				foreach (var item in SettingGroups)
				{
					item.Dispose();
				}
			}
		}
		
		~AccountSettingsPageViewModel()
		{
			Dispose(false);
		}

		#endregion
	}
		
}
