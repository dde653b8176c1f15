using System.Collections.Generic;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Models.MailListTabbed;
using BelriVo.Core.UI.Models.MailSearchResult;
using Prism.Navigation;

namespace BelriVo.Core.UI.Extensions
{
    /// <summary>
    /// Typed access to the values the pages hand each other in NavigationParameters. A value
    /// that was not set reads as null (false for the flags).
    /// </summary>
    public static class NavigationParametersExtension
    {
        private const string KeyAccount = "Account";
        private const string KeyAccountDetailsPageModel = "AccountDetailsPageModel";
        private const string KeyAccountList = "AccountList";
        private const string KeyFilter = "Filter";
        private const string KeyFolder = "Folder";
        private const string KeyFolderId = "FolderId";
        private const string KeyIsNavigateFromNotification = "IsNavigateFromNotification";
        private const string KeyIsNoMoreOldMessage = "IsNoMoreOldMessage";
        private const string KeyIsOpenByMailToIntent = "IsOpenByMailToIntent";
        private const string KeyIsOpenByNotification = "IsOpenByNotification";
        private const string KeyMailComposerMessageHolder = "MailComposerMessageHolder";
        private const string KeyMailComposerType = "MailComposerType";
        private const string KeyMailGroupPageModelAccessor = "MailGroupPageModelAccessor";
        private const string KeyMailListPageMessages = "MailListPageMessages";
        private const string KeyMailListPageModelAccessor = "MailListPageModelAccessor";
        private const string KeyMailListTabbedPageModelAccessor = "MailListTabbedPageModelAccessor";
        private const string KeyMailSearchResultPageModelAccessor = "MailSearchResultPageModelAccessor";
        private const string KeyMailToListAddress = "MailToListAddress";
        private const string KeyMessageId = "MessageId";
        private const string KeyStartupPurpose = "StartupPurpose";

        public static NavigationParameters SetAccount(this NavigationParameters param, IAccount value)
        {
            param.Add(KeyAccount, value);
            return param;
        }

        public static IAccount GetAccount(this NavigationParameters param)
        {
            return param[KeyAccount] as IAccount;
        }

        public static NavigationParameters SetAccountDetailsPageModel(this NavigationParameters param, IAccount value)
        {
            param.Add(KeyAccountDetailsPageModel, value);
            return param;
        }

        public static IAccount GetAccountDetailsPageModel(this NavigationParameters param)
        {
            return param[KeyAccountDetailsPageModel] as IAccount;
        }

        public static IList<IAccount> GetAccountList(this NavigationParameters param)
        {
            return param[KeyAccountList] as IList<IAccount>;
        }

        public static NavigationParameters SetFilter(this NavigationParameters param, IFilter value)
        {
            param.Add(KeyFilter, value);
            return param;
        }

        public static IFilter GetFilter(this NavigationParameters param)
        {
            return param[KeyFilter] as IFilter;
        }

        public static NavigationParameters SetFolder(this NavigationParameters param, IFolder value)
        {
            param.Add(KeyFolder, value);
            return param;
        }

        public static NavigationParameters SetFolderId(this NavigationParameters param, long? value)
        {
            param.Add(KeyFolderId, value);
            return param;
        }

        public static long? GetFolderId(this NavigationParameters param)
        {
            return param[KeyFolderId] as long?;
        }

        public static NavigationParameters SetIsNavigateFromNotification(this NavigationParameters param, bool? value)
        {
            param.Add(KeyIsNavigateFromNotification, value);
            return param;
        }

        public static bool? GetIsNavigateFromNotification(this NavigationParameters param)
        {
            return param[KeyIsNavigateFromNotification] as bool?;
        }

        public static bool GetIsNoMoreOldMessage(this NavigationParameters param)
        {
            return param[KeyIsNoMoreOldMessage] as bool? ?? false;
        }

        public static NavigationParameters SetIsOpenByMailToIntent(this NavigationParameters param, bool value)
        {
            param.Add(KeyIsOpenByMailToIntent, value);
            return param;
        }

        public static bool GetIsOpenByMailToIntent(this NavigationParameters param)
        {
            return param[KeyIsOpenByMailToIntent] as bool? ?? false;
        }

        public static NavigationParameters SetIsOpenByNotification(this NavigationParameters param, bool? value)
        {
            param.Add(KeyIsOpenByNotification, value);
            return param;
        }

        public static bool? GetIsOpenByNotification(this NavigationParameters param)
        {
            return param[KeyIsOpenByNotification] as bool?;
        }

        public static NavigationParameters SetMailComposerMessageHolder(this NavigationParameters param, IComposerMessageHolder value)
        {
            param.Add(KeyMailComposerMessageHolder, value);
            return param;
        }

        public static IComposerMessageHolder GetMailComposerMessageHolder(this NavigationParameters param)
        {
            return param[KeyMailComposerMessageHolder] as IComposerMessageHolder;
        }

        public static NavigationParameters SetMailComposerType(this NavigationParameters param, MailComposerType? value)
        {
            param.Add(KeyMailComposerType, value);
            return param;
        }

        public static MailComposerType? GetMailComposerType(this NavigationParameters param)
        {
            return param[KeyMailComposerType] as MailComposerType?;
        }

        public static NavigationParameters SetMailGroupPageModelAccessor(this NavigationParameters param, IMailGroupPageModelAccessor value)
        {
            param.Add(KeyMailGroupPageModelAccessor, value);
            return param;
        }

        public static IMailGroupPageModelAccessor GetMailGroupPageModelAccessor(this NavigationParameters param)
        {
            return param[KeyMailGroupPageModelAccessor] as IMailGroupPageModelAccessor;
        }

        public static NavigationParameters SetMailListPageMessages(this NavigationParameters param, IList<MailItemModel> value)
        {
            param.Add(KeyMailListPageMessages, value);
            return param;
        }

        public static IList<MailItemModel> GetMailListPageMessages(this NavigationParameters param)
        {
            return param[KeyMailListPageMessages] as IList<MailItemModel>;
        }

        public static NavigationParameters SetMailListPageModelAccessor(this NavigationParameters param, IMailListPageModelAccessor value)
        {
            param.Add(KeyMailListPageModelAccessor, value);
            return param;
        }

        public static IMailListPageModelAccessor GetMailListPageModelAccessor(this NavigationParameters param)
        {
            return param[KeyMailListPageModelAccessor] as IMailListPageModelAccessor;
        }

        public static NavigationParameters SetMailListTabbedPageModelAccessor(this NavigationParameters param, IMailListTabbedPageModelAccessor value)
        {
            param.Add(KeyMailListTabbedPageModelAccessor, value);
            return param;
        }

        public static IMailListTabbedPageModelAccessor GetMailListTabbedPageModelAccessor(this NavigationParameters param)
        {
            return param[KeyMailListTabbedPageModelAccessor] as IMailListTabbedPageModelAccessor;
        }

        public static NavigationParameters SetMailSearchResultPageModelAccessor(this NavigationParameters param, AbstractSearchResultMailListPageModelAccessor value)
        {
            param.Add(KeyMailSearchResultPageModelAccessor, value);
            return param;
        }

        public static AbstractSearchResultMailListPageModelAccessor GetMailSearchResultPageModelAccessor(this NavigationParameters param)
        {
            return param[KeyMailSearchResultPageModelAccessor] as AbstractSearchResultMailListPageModelAccessor;
        }

        public static NavigationParameters SetMailToListAddress(this NavigationParameters param, IList<string> value)
        {
            param.Add(KeyMailToListAddress, value);
            return param;
        }

        public static IList<string> GetMailToListAddress(this NavigationParameters param)
        {
            return param[KeyMailToListAddress] as IList<string>;
        }

        public static NavigationParameters SetMessageId(this NavigationParameters param, long? value)
        {
            param.Add(KeyMessageId, value);
            return param;
        }

        public static long? GetMessageId(this NavigationParameters param)
        {
            return param[KeyMessageId] as long?;
        }

        public static NavigationParameters SetStartupPurpose(this NavigationParameters param, StartupPurpose? value)
        {
            param.Add(KeyStartupPurpose, value);
            return param;
        }

        public static StartupPurpose? GetStartupPurpose(this NavigationParameters param)
        {
            return param[KeyStartupPurpose] as StartupPurpose?;
        }

    }
}
