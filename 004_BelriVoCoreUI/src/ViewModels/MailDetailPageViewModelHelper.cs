/*
 * Opens the mail detail carousel page for one message, given an account id and a message id. The
 * short overload gets a folder display resolver from the app's Unity container and a new
 * CommonDataStore, then hands off to the full overload. That overload loads the message, its
 * account and its folder, and logs and returns early if any is missing. The navigation parameters
 * are the mail list page parameters with the account and message id added.
 * GetCurrentPageNavigationService follows the main page down to the current detail page's binding
 * context.
 */
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using Prism.Navigation;
using Unity;

namespace BelriVo.Core.UI.ViewModels
{
    public class MailDetailPageViewModelHelper
    {
        const string LogTag = nameof(MailDetailPageViewModelHelper);

        public static async Task ShowMailDetailPageAsync(
            INavigationService navigationService, bool launched, int accountId, long messageId)
        {
            // The cast assumes Application.Current is this app's App type and throws otherwise.
            var folderDisplayResolver = ((App)Application.Current).Container.Resolve<IFolderDisplayResolver>();
            await ShowMailDetailPageAsync(navigationService, folderDisplayResolver, launched, accountId, messageId,
                new CommonDataStore());
        }

        public static INavigationService GetCurrentPageNavigationService(App app)
        {
            // Each ?. step turns a missing link into null, so callers may receive null and must
            // check it.
            return (((Application) app)?.MainPage as MasterDetailPage)
                ?.Detail
                ?.CastTo<NavigationPage>()
                ?.CurrentPage
                ?.BindingContext
                ?.CastTo<INavigationServiceProvider>()
                ?.GetNavigationService();
        }

        public static async Task ShowMailDetailPageAsync(INavigationService navigationService,
            IFolderDisplayResolver folderDisplayResolver, bool launched, int accountId, long messageId, CommonDataStore store)
        {
            if (navigationService == null)
            {
                Logging.Logging.Error(LogTag, "ShowMailDetailPageAsync() navigationService is null");
                return;
            }

            // ToEnumerable blocks until the observable completes, so the query runs on a worker
            // thread; only the first matching message is used.
            var message = await Task.Run(() =>
                store.GetMessageRx(new[] {messageId}).ToEnumerable().ToList().FirstOrDefault());
            if (message == null)
            {
                Logging.Logging.Error(LogTag, "ShowMailDetailPageAsync() message is null");
                return;
            }

            var account = await store.GetAccountAsync(accountId);
            if (account == null)
            {
                Logging.Logging.Error(LogTag, "ShowMailDetailPageAsync() account is null");
                return;
            }

            // The folder comes from the message's own FolderId, not from the caller.
            var folder = await store.GetFolderAsync(message.FolderId);
            if (folder == null)
            {
                Logging.Logging.Error(LogTag, "ShowMailDetailPageAsync() folder is null");
                return;
            }

            // The flag for navigating from a notification is always true on this path.
            var parameters = GetMailDetailPageParameters(account, folder, folderDisplayResolver, message.MessageId,true, launched);
            if (parameters == null)
            {
                Logging.Logging.Error(LogTag, "ShowMailDetailPageAsync() parameters is null");
                return;
            }

            await navigationService.NavigateAsync("MailDetailCarouselPage", parameters, null, true);
        }

        public static NavigationParameters GetMailDetailPageParameters(IAccount account,
            IFolder folder, IFolderDisplayResolver folderDisplayResolver, long messageId, bool isNavigateFromNotification = false, bool launched = false)
        {
            // A null result here is treated as a failure by ShowMailDetailPageAsync.
            if (account == null || folder == null)
            {
                return null;
            }

            // Account and message id are set on top of the list page's parameters.
            var parameters = MailListTabbedPageViewModelHelper.GetMailListPageParameters(account, folder, folderDisplayResolver, isNavigateFromNotification, launched);
            parameters.SetAccount(account);
            parameters.SetMessageId(messageId);

            return parameters;
        }
    }
}
