/*
 * Drives a page where the user types an address, or takes one from the contacts, and registers it
 * for individual notifications. The constructor wires two async commands to RegisterAddressAsync
 * and PickContactAsync and adds their subscriptions to one CompositeDisposable, which Dispose
 * releases. Registration trims and checks the entry, asks the user to confirm, has the model
 * register the address, passes the resulting setting on and then goes back. Picking first asks for
 * the contacts permission, then opens the picker with a key, and gives the contact to the model
 * only when the result carries that same key.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Dependency;
using Unity;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.UI.ViewModels;
using DRARINIX.Models;
using DRARINIX.Resources;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading.Tasks;

namespace DRARINIX.ViewModels
{
    public class DrarinixIndividualNotificationRegisterPageViewModel : CustomNavigationViewModelBase, INavigationAware, IDisposable
    {
        #region Constants
        private const string LogTag = "DrarinixIndividualNotificationRegisterPageViewModel";
        /// <summary>
        /// Key passed to the contact picker and checked again on the result, so only a pick started
        /// with this key reaches the model.
        /// </summary>
        internal const string ContactPickGuId = "ContactPick";
        #endregion

        #region Internal variables
        internal IDrarinixIndividualNotificationRegisterPageModel _model;
        internal IContactPicker _contactPicker;
        internal IPageDialogService _pageDialogService;
        internal INavigationService _navigationService;
        #endregion

        #region Binding properties
        public AsyncReactiveCommand RegisterAddressCommand { get; private set; }
        public AsyncReactiveCommand PickContactCommand { get; private set; }
        /// <summary>
        /// Binds the view directly to the model's property, so entry text and model share one
        /// value; each read also adds it to _disposable, tying it to this view model's lifetime.
        /// </summary>
        public ReactiveProperty<string> EntryAddress => _model.EntryAddress.AddTo(_disposable);
        #endregion

        #region Private variables
        /// <summary>
        /// Guards Dispose so the release work runs at most once.
        /// </summary>
        private bool _disposed { get; set; } = false;
        private CompositeDisposable _disposable = new CompositeDisposable();
        #endregion

        #region Constructor
        public DrarinixIndividualNotificationRegisterPageViewModel(IDrarinixIndividualNotificationRegisterPageModel model, INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _model = model;
            _pageDialogService = pageDialogService;
            // The contact picker comes from the global container, not from the constructor
            // parameters.
            _contactPicker = DependencyManager.Instance.Container.Resolve<IContactPicker>();
            InitializeCommands();
        }
        #endregion

        #region Internal methods
        internal void InitializeCommands()
        {
            RegisterAddressCommand = new AsyncReactiveCommand();
            // AsyncReactiveCommand stays unable to execute until the task from
            // RegisterAddressAsync completes, so repeated taps during the dialog and registration
            // do not start a second run.
            RegisterAddressCommand
                .Subscribe(_ => RegisterAddressAsync())
                .AddTo(_disposable);

            PickContactCommand = new AsyncReactiveCommand();
            // Same pattern for the picker: the command is disabled while the permission request
            // and pick are in progress.
            PickContactCommand
                .Subscribe(async arg => await PickContactAsync())
                .AddTo(_disposable);
        }
        #endregion

        #region Implementation INavigationAware, IDisposable
        /// <summary>
        /// Display destoyer
        /// </summary>
        /// <param name="parameters">Screen Navigation Parameters</param>
        public void OnNavigatedFrom(NavigationParameters parameters)
        {
            //None
        }

        /// <summary>
        /// Navigation to display destination
        /// </summary>
        /// <param name="parameters">Screen Navigation Parameters</param>
        public void OnNavigatedTo(NavigationParameters parameters)
        {
            //None
        }

        /// <summary>
        /// Navigation trigger (page)
        /// </summary>
        /// <param name="parameters">Page navigation parameters</param>
        public void OnNavigatingTo(NavigationParameters parameters)
        {
            //None
        }

        /// <summary>
        /// Method called when DI container is released
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose(bool disposing)
        {
            // Later calls, whether from Dispose or the finalizer, stop here.
            if (_disposed) return;
            _disposed = true;

            // Only an explicit Dispose releases the subscriptions; from the finalizer (disposing
            // false) managed objects are left untouched.
            if (disposing)
            {
                // release managed resource
                _disposable.Dispose();
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DrarinixIndividualNotificationRegisterPageViewModel()
        {
            Dispose(false);
        }
        #endregion

        #region Command action implementation
        public async Task RegisterAddressAsync()
        {
            // A null entry stays null through ?. and whitespace such as "  " trims to "", so both
            // end in the empty-address message below.
            var entryAddress = EntryAddress.Value?.Trim();
            if (string.IsNullOrEmpty(entryAddress))
            {
                QLMessage.Show(DrarinixResources.IndividualNotificationRegisterAddressEmptyMessage);
                return;
            }

            // Confirm the operation
            if (!await _pageDialogService.DisplayAlertAsync("", DrarinixResources.IndividualNotificationRegisterOperationExplanation, AppResources.OK, AppResources.Cancel)) return;

            // Register individual notification setting
            var setting = await _model.RegisterAddressAsync(entryAddress);

            // Transition to next screen
            _model.TransitToSystemNotificationSetting(setting);

            // Leaves the register page only after the model has registered the address and
            // received the new setting.
            await NavigationService.GoBackAsync();
        }

        public async Task PickContactAsync()
        {
            // To check permissions
            if (!await RequestContactsPermissionAsync())
            {
                // If no permission
                QLMessage.Show(AppResources.PermissionDeniedForContacts);
                return;
            }

            // Start addressbook
            var pickResult = await _contactPicker.PickContactAsync(ContactPickGuId);
            // Nothing is passed to the model unless a contact was actually picked.
            if (!pickResult.IsPicked)
            {
                // Canceled or an error occurred (an error displayed on the platform side)
                return;
            }

            // get key
            var key = pickResult.ComposeItemKey;
            // A result whose key differs from ContactPickGuId is ignored.
            if (ContactPickGuId.Equals(key) == true)
            {
                _model.PickedContact(pickResult.Contact);
            }
        }
        #endregion

        #region Protected method
        /// <summary>
        /// Virtual, so a subclass can replace the permission request; the checker is resolved from
        /// the global container on every call and asked for the Contacts permission.
        /// </summary>
        internal virtual async Task<bool> RequestContactsPermissionAsync()
        {
            return await DependencyManager.Instance.Container.Resolve<IPermissionChecker>().RequestPermissionAsync(Permission.Contacts);
        }
        #endregion
    }
}
