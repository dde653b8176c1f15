/*
 * Drives the mail search result page on top of the mail list view model. On navigation it takes
 * the search result accessor from the parameters, republishes it as the mail list accessor for the
 * base class and installs it as the model's strategy. The save-filter command asks for a name in
 * an entry alert and saves it through the model off the UI thread. On success it returns to the
 * main page, and otherwise it shows a mapped error message. Disposal releases the model once.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using BelriVo.Core.Error;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailSearchResult;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailSearchResultPageViewModel : MailListPageViewModel, IDisposable
    {
        /// <summary>
        /// The same instance passed to the base constructor, kept here with the search result model
        /// type so Strategy and SaveFilterAsync can be reached. It is null when the parameterless
        /// constructor is used.
        /// </summary>
        private AbstractMailSearchResultPageModel _model;
        private bool _disposed;

        /// <summary>
        /// Leaves _model and both commands unset.
        /// </summary>
        public MailSearchResultPageViewModel() : base()
        {
        }
        public MailSearchResultPageViewModel(IPageDialogService pageDialogService, INavigationService navigationService, AbstractMailSearchResultPageModel model) : base(pageDialogService, navigationService, model)
        {
            _model = model;
            ShowSaveFilterAlertCommand = new DelegateCommand(async () => await ShowSaveFilterAlert());
            CloseSearchingCommand = new DelegateCommand(ShowMainPage);
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            AbstractSearchResultMailListPageModelAccessor accessor = parameters.GetMailSearchResultPageModelAccessor();
            if (accessor != null)
            {
                // Copying the accessor under the mail list key lets the base handler find it, so
                // this must happen before the base call below.
                parameters.SetMailListPageModelAccessor(accessor);
                _model.Strategy = accessor;
            }
            base.OnNavigatedTo(parameters);
        }
        /// <summary>
        /// Does the same as OnNavigatedTo, so the strategy is already set during navigating-to.
        /// When the parameters carry no accessor, the current strategy is kept.
        /// </summary>
        public override void OnNavigatingTo(NavigationParameters parameters)
        {
            AbstractSearchResultMailListPageModelAccessor accessor = parameters.GetMailSearchResultPageModelAccessor();
            if (accessor != null)
            {
                parameters.SetMailListPageModelAccessor(accessor);
                _model.Strategy = accessor;
            }
            base.OnNavigatingTo(parameters);
        }

        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            // Runs before the base handler on every navigation away from this page.
            DependencyManager.Instance.Container.Resolve<Behavior.ISyncBehavior>().MakeNewMessageOperationToNonUserOperation();
            base.OnNavigatedFrom(parameters);
        }

        private async Task ShowSaveFilterAlert()
        {
            // The entry field starts with the current filter name, or null when FilterName is
            // null. Whatever Body the user leaves there is what gets saved.
            EntryAlertArguments args = new EntryAlertArguments()
            {
                Title = AppResources.SaveFilterAlertTitle,
                Body = FilterName?.Value,
                Actions = new EntryAlertArguments.ActionInfo[]
                {
                    new EntryAlertArguments.ActionInfo(AppResources.OK, EntryAlertArguments.ActionCode.Positive),
                    new EntryAlertArguments.ActionInfo(AppResources.Cancel, EntryAlertArguments.ActionCode.Negative),
                },
            };
            EntryAlertArguments.ActionResult result = await EntryAlertService.DisplayAsync(Page, args);
            // Cancel, or any result that is not positive, closes the alert without saving.
            if (result.ActionCode == EntryAlertArguments.ActionCode.Positive)
            {
                await SaveFilterAsync(result);
            }
        }
        private async Task SaveFilterAsync(EntryAlertArguments.ActionResult result)
        {
            // The model save runs on a thread-pool thread. The awaited continuation comes back
            // here before any navigation or dialog.
            IErrorData error = await Task.Run(async () =>
            {
                return await _model.SaveFilterAsync(result.Body);
            });

            // Either OK code counts as success, whether it comes from the data store or from input
            // validation.
            if (error.IsSameErrorData(DataStoreErrorCodeExtension.GetErrorData(DataStoreErrorCode.OK)) ||
                error.IsSameErrorData(GeneralInputErrorCodeExtension.GetErrorData(GeneralInputErrorCode.OK)))
            {
                ShowMainPage();               
                return;
            }
            // An error that matches none of the four cases below still shows the dialog, with an
            // empty message and the error's code.
            string errorMessage = "";
            // Each comparison is against the FATAL level of that code.
            if (error.IsSameErrorData(GeneralInputErrorCodeExtension.GetErrorData(GeneralInputErrorCode.EntryOverlapping,ErrorLevel.FATAL)))
            {
                errorMessage = AppResources.ErrorOverLappingFilter;
            }
            else if (error.IsSameErrorData(GeneralInputErrorCodeExtension.GetErrorData(GeneralInputErrorCode.EntryProhibitedCharacters,ErrorLevel.FATAL)))
            {
                errorMessage = AppResources.ErrorProhibitedCharactersFilter;
            }
            else if (error.IsSameErrorData(GeneralInputErrorCodeExtension.GetErrorData(GeneralInputErrorCode.EntryEmpty, ErrorLevel.FATAL)))
            {
                errorMessage = AppResources.ErrorEntryEmptyFilter;
            }
            else if (error.IsSameErrorData(DataStoreErrorCodeExtension.GetErrorData(DataStoreErrorCode.SaveFilterFailure, ErrorLevel.FATAL)))
            {
                errorMessage = AppResources.ErrorSaveFilter;
            }

            await ShowAlertDialog(AppResources.Error, errorMessage, error.GetErrorCode());
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Set before any disposing, so a repeated call, including one from the finalizer,
            // returns early.
            _disposed = true;
            if (disposing)
            {
                // The model is only touched on an explicit Dispose, never from the finalizer.
                _model?.Dispose();
            }
            base.Dispose(disposing);
        }

        ~MailSearchResultPageViewModel()
        {
            Dispose(false);
        }
    }
}
