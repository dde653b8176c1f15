/*
 * Declares enums shared by the UI layer for startup purpose, composer mode, composer destination
 * field and main-page grouping. It also declares the IMainPageModel contract for the main page's
 * folder and account list. That contract exposes bindable items, a refreshing flag and a
 * notification count. Its methods initialize from a CommonDataStore and an account list, fetch and
 * update display items, create folders and build navigation parameters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using Prism.Navigation;
using Reactive.Bindings;

namespace BelriVo.Core.UI.Models
{
    public enum StartupPurpose
    {
        Confirm,
        ReadOnly,
        ConsentAnalytics,
        OptingAnalyzeInConfigPage,
        /// <summary>
        /// Initial is an alias with Confirm's value, 0, so the two compare equal.
        /// </summary>
        Initial = Confirm,
    }

    public enum MailComposerType
    {
        New,
        MailTo,
        Edit,
        CopyEdit,
        IndividualReply,
        IndividualReplyWithoutQuote,
        AllReply,
        AllReplyWithoutQuote,
        Forward,
        Unknown
    }

    public enum MailComposerDestinationType
    {
        None,
        To,
        Cc,
        Bcc,
        CcBcc
    }

    public enum MainPageGroupLevel
    {
        Default,
        Parent,
        Child,
        /// <summary>
        /// InAccount equals Child (2) and OutAccount equals Parent (1); they are alternate names,
        /// not extra levels.
        /// </summary>
        InAccount = Child,
        OutAccount = Parent,
    }

    public enum MainPageGroupType
    {
        AccountHeader,
        SystemFolder,
        UserFolder,
        LocalBox,
        Filter,
        /// <summary>
        /// Account is another name for AccountHeader, value 0.
        /// </summary>
        Account = AccountHeader,
    }

    public interface IMainPageModel : IDisposable
    {
        ReactiveCollection<MainPageGroupDisplayModel> Items { get; }

        ReactiveProperty<bool> IsRefreshing { get; }

        ReactiveProperty<int> NotificationCount { get; }

        Task InitializeAsync(CommonDataStore dataStore, IList<IAccount> accountList);
        Task FetchItemsAsync();
        void SyncFolder();
        void SyncPageAppeared();

        Task<(IFolder, string)> CreateFolderAsync(IAccount account, string folderName);

        MainPageNavigationParameters GetMainPageNavigationParameters(IFolder folder);
        MainPageNavigationParameters GetMainPageNavigationParameters(MainPageItemModel item);
        MainPageNavigationParameters GetMainPageNavigationParameters(MainPageGroupDisplayModel model);

        MainPageNavigationParameters GetComposerParameter();

        void UpdateAllDisplayItems();
        /// <summary>
        /// The identifier is an int, the same key type as the dictionaries that
        /// IMainPageItemController's Create methods return.
        /// </summary>
        void UpdateTargetDisplayItems(int identifier);

        Task UpdateNotificationCountAsync();

        void OnSubscribe();
        void OnUnsubscribe();
    }
}
