using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.Utility;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.UI.Models.MailGroup
{
    /// <summary>
    /// Mail-group page accessor bound to a saved filter; the groups can span accounts and
    /// folders, so every bulk action is done account by account.
    /// </summary>
    public class FilterMailGroupPageModelAccessor : AbstractDefaultMailGroupPageModelAccessor
    {
        public IFilter Filter { get; private set; }

        public IFilterDisplayResolver FilterDisplayResolver { get; }

        public override string Title => FilterDisplayResolver.GetDisplayName(Filter);

        public override bool IsRefreshEnabled => true;

        public override string AnalyticsScreenName => GetAnalyticsFolderNameResolver().ResolveFilterName(Filter) + "_送信者別に見る";

        public FilterMailGroupPageModelAccessor(IFilter filter, IFilterDisplayResolver filterDisplayResolver)
        {
            if (filter == null)
            {
                throw new ArgumentNullException();
            }

            Filter = filter;
            FilterDisplayResolver = filterDisplayResolver;
        }

        public override MailGroupItemModel FromMailGroup(IMailGroup mailGroup, IProfileIconProvider provider)
        {
            return MailGroupItemModel.FromMailGroup(null, null, mailGroup, provider);
        }

        public override IObservable<IMailGroup> GetMailGroupRx(int request, CommonDataStore datastore, DateTime olderTo = new DateTime())
        {
            var timestamp = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);
            return datastore.GetMailGroupInFilterRx(Filter.FilterId, request, timestamp);
        }

        /// <summary>
        /// Fire-and-forget, like the filter mail list: every account is synced for the filters.
        /// </summary>
        public override void ReceiveNewMessage()
        {
            Task.Run(async () =>
            {
                var accounts = await new AccountManager().GetAllAccountAsync();
                SyncBehavior.SyncFiltersMessage(accounts, DataStore);
            });
        }

        /// <summary>
        /// Filter groups never request older mail from the server.
        /// </summary>
        public override void ReceiveOldMessage(CommonDataStore dataStore, DateTime periodStartRequest, DateTime periodEndRequest)
        {
        }

        public override NavigationParameters GetNavigationParameter(MailGroupItemModel item)
        {
            var accessor = new FilterMailGroupMailListPageModelAccessor(Filter, item.AddressHash, FilterDisplayResolver, item.Name);
            return new NavigationParameters().SetMailListPageModelAccessor(accessor);
        }

        public override NavigationParameters SetComposerParameter(NavigationParameters parameter)
        {
            return parameter;
        }

        public override Task ExecuteDeleteMailGroupAsync(IAccountBehaviorResolver resolver, IList<MailGroupItemModel> items)
        {
            return Task.Run(async () =>
            {
                foreach (var accountMessages in await GroupByAccountAsync(GetMessagesToMailGroup(items)))
                {
                    await resolver.Resolve(accountMessages.Key).MessageBehavior.DeleteMessagesAsync(accountMessages.Key, accountMessages.Value);
                }
            });
        }

        public override Task ExecuteChangeReadStatusAsync(IList<MailGroupItemModel> items, bool newStatus)
        {
            return Task.Run(async () =>
            {
                var containers = GetMessagesToMailGroup(items)
                    .Select(arg => new FlagsContainerBuilder(arg.AccountId, arg.MessageId, arg.FolderId).Read(newStatus).Build());

                foreach (var bufferedContainer in containers.Buffer(UpdateFlagsUnit))
                {
                    await DataStore.UpdateMessageFlagsRx(bufferedContainer, true).LastOrDefaultAsync();
                }
            });
        }

        public override IList<IMessage> GetMessagesToMailGroup(IList<MailGroupItemModel> items)
        {
            var result = new List<IMessage>();
            foreach (var item in items)
            {
                result.AddRange(DataStore.GetFilterMessageListInMailGroupRx(Filter.FilterId, item.AddressHash, int.MaxValue, new HashSet<long>()).ToEnumerable());
            }

            return result;
        }

        public override Task UpdateIsMailGroupModeAsync(bool isMailGroupMode)
        {
            return Task.Run(async () =>
            {
                var filter = await DataStore.UpdateIsMailGroupModeOnFilterAsync(Filter.FilterId, isMailGroupMode);
                if (filter != null)
                {
                    Filter = filter;
                }
            });
        }

        public override void RestoreFromTrashItems(IList<MailGroupItemModel> items)
        {
            var resolver = new AccountBehaviorResolver();
            // Not awaited, like the folder accessor.
            Task.Run(async () =>
            {
                foreach (var accountMessages in await GroupByAccountAsync(GetMessagesToMailGroup(items)))
                {
                    await resolver.Resolve(accountMessages.Key).MessageBehavior.RestoreMessagesAsync(accountMessages.Key, accountMessages.Value);
                }
            });
        }

        public override bool IsMailGroupMode => Filter.IsMailGroupMode;

        /// <summary>
        /// As for the filter mail list, the sending check across folders is left out.
        /// </summary>
        public override Task<bool> IncludesSendingMessageAsync(MailGroupItemModel item)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// The groups may belong to several folders and accounts, so they are not moved.
        /// </summary>
        public override bool CanMoveToOtherFolder => false;

        public override bool NeedReloadMailGroup(IList<IMessage> messages)
        {
            return messages.Any();
        }

        private static async Task<IList<KeyValuePair<IAccount, IList<IMessage>>>> GroupByAccountAsync(IList<IMessage> messages)
        {
            var accounts = await new AccountManager().GetAllAccountAsync();
            return messages
                .GroupBy(arg => arg.AccountId)
                .Select(group => new KeyValuePair<IAccount, IList<IMessage>>(accounts.FirstOrDefault(arg => arg.AccountId == group.Key), group.ToList()))
                .Where(arg => arg.Key != null)
                .ToList();
        }
    }
}
