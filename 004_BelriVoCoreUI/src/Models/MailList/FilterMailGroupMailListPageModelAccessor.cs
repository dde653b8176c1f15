/*
 * Supplies the message list for a filter narrowed to one sender group, identified by an address
 * hash. It extends the filter accessor in two ways: the loader passes the address hash into the
 * data store query, and HasMessage requires a message to match that hash as well as pass the base
 * filter check. Title is fixed at construction rather than derived from the filter.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Utility;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using BelriVo.Core.UI.Dependency;

namespace BelriVo.Core.UI.Models.MailList
{
    public class FilterMailGroupMailListPageModelAccessor : FilterMailListPageModelAccessor
    {
        internal string AddressHash { get; }

        public override string Title { get; }
        /// <summary>
        /// The screen name is the resolver's name for the filter plus a fixed suffix, so every
        /// sender group under one filter reports the same name.
        /// </summary>
        public override string AnalyticsScreenName { get { return this.GetAnalyticsFolderNameResolver().ResolveFilterName(this.Filter) + "_送信者別に見る(送信者別一覧)"; } }
        public override string Tag { get; } = nameof(FilterMailGroupMailListPageModelAccessor);

        public FilterMailGroupMailListPageModelAccessor(IFilter filter, string addressHash, IFilterDisplayResolver filterDisplayResolver, string title) :
            base(filter, filterDisplayResolver)
        {
            AddressHash = addressHash;
            Title = title;
        }

        protected override IObservable<IMessage> GetMessagesInFilterRx(CommonDataStore dataStore, long filterId, int num, HashSet<long> messageIdFilter, DateTime olderTo = new DateTime(), bool loadMinimum = false)
        {
            var option = new MessageLoadOptionBuilder().MinimumLoad(loadMinimum)
                .Build();

            // olderTo reaches the store as Unix milliseconds; when the caller omits it, the
            // default DateTime value is converted like any other.
            long olderToInt = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);
            return dataStore.GetFilterMessageListInMailGroupRx(
                filterId: filterId,
                addressHash: this.AddressHash,
                num: num,
                messageIdFilter: messageIdFilter,
                option: option,
                olderTo: olderToInt);
        }

        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            // The hash comparison runs first and short-circuits, so the base filter check is
            // consulted only for messages from this sender group.
            return message.AddressHash == AddressHash && base.HasMessage(dataStore, message);
        }
    }
}
