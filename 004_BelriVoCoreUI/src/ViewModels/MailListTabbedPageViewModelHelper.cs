/*
 * Opens the mail list tabbed page on an account's Drafts folder and builds the navigation
 * parameters that page's view model reads back. The short overload gets a folder display resolver
 * from the App container, creates a new AccountManager and CommonDataStore, and passes them to the
 * full overload. The full overload looks up the account, picks its Drafts folder, builds the
 * parameters, waits 50 ms and navigates. A missing service, account, Drafts folder or parameter
 * set makes it log an error and return without navigating or throwing.
 * GetCurrentPageNavigationService finds the navigation service of the page currently shown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using BelriVo.Core.Behavior;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.Models.MailListTabbed;
using BelriVo.Core.UI.Models.Setting;
using BelriVo.Core.UI.Utility;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;
using BelriVo.Core.UI.Behaviors;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailListTabbedPageViewModelHelper
    {
        private const string LogTag = nameof(MailListTabbedPageViewModelHelper);

        public static async Task ShowDraftsMailListPageAsync(INavigationService service, bool launched, int accountId)
        {
            // If Application.Current is not an App, the resolver is null and is still passed on;
            // the accessors receive it unchecked.
            var app = Application.Current as App;
            var folderDisplayResolver = app?.Container.Resolve<IFolderDisplayResolver>();
            await ShowDraftsMailListPageAsync(service, launched, accountId, folderDisplayResolver, new AccountManager(), new CommonDataStore());
        }

        public static INavigationService GetCurrentPageNavigationService(App app)
        {
            // This works only when the main page is a MasterDetailPage whose Detail is a
            // NavigationPage; any other layout, or a binding context that is not an
            // INavigationServiceProvider, yields null.
            var page =
                    ((((app?.MainPage as MasterDetailPage)?.Detail as NavigationPage)?.CurrentPage));
            return (page?.BindingContext as INavigationServiceProvider)?.GetNavigationService();
        }

        public static async Task ShowDraftsMailListPageAsync(INavigationService service, bool launched, int accountId, IFolderDisplayResolver folderDisplayResolver, AccountManager accountManager, CommonDataStore store)
        {
            if (service == null)
            {
                Logging.Logging.Error(LogTag, $"ShowDraftsMailListPageAsync() service is null");
                return;
            }

            IAccount account;
            try
            {
                // Only AccountNotFoundException is handled here; any other exception from the
                // lookup or the folder load reaches the caller.
                account = await accountManager.GetAccount(accountId);
            }
            catch (AccountNotFoundException)
            {
                Logging.Logging.Error(LogTag, $"ShowDraftsMailListPageAsync() account is null");
                return;
            }

            var folders = await store.GetFolderListAsync(account);
            // If several folders are marked Drafts, the first in list order is used.
            var folder = folders.FirstOrDefault(arg => arg.FolderType == FolderType.Drafts);
            if (folder == null)
            {
                Logging.Logging.Error(LogTag, $"ShowDraftsMailListPageAsync() folder is null");
                return;
            }

            // Passes true for isNavigateFromNotification, and launched becomes the
            // open-by-notification flag.
            var parameters = GetMailListPageParameters(account, folder, folderDisplayResolver, true, launched);

            if (parameters == null)
            {
                Logging.Logging.Error(LogTag, $"ShowDraftsMailListPageAsync() parameters is null");
                return;
            }

            await Task.Delay(50);
            // Navigates by the view's type name; the null argument leaves the modal choice to
            // Prism, and true animates the transition.
            await service.NavigateAsync(nameof(Views.MailListTabbedPage), parameters, null, true);
        }

        /// <summary>
        /// Returns null when either account or folder is null. Otherwise it stores three accessors
        /// under their own keys, all built from the same account, folder and resolver. It also
        /// stores the folder and the two notification flags, which MailListTabbedPageViewModel
        /// reads back through the matching Get extensions.
        /// </summary>
        public static NavigationParameters GetMailListPageParameters(IAccount account, IFolder folder, IFolderDisplayResolver folderDisplayResolver, bool isNavigateFromNotification = false, bool launched = false)
        {
            if (account == null || folder == null)
            {
                return null;
            }

            var parameters = new NavigationParameters();

            var mailListPageModelAccessor = new FolderMailListPageModelAccessor(account, folder, folderDisplayResolver);
            parameters.SetMailListPageModelAccessor(mailListPageModelAccessor);

            var mailGroupModeAccessor = new FolderMailGroupPageModelAccessor(account, folder, folderDisplayResolver);
            parameters.SetMailGroupPageModelAccessor(mailGroupModeAccessor);

            parameters.SetFolder(folder);

            parameters.SetMailListTabbedPageModelAccessor(new DefaultMailListTabbedPageModelAccessor(account, folder, folderDisplayResolver));

            parameters.SetIsNavigateFromNotification(isNavigateFromNotification);
            parameters.SetIsOpenByNotification(launched);

            return parameters;
        }
    }
}
