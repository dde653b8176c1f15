/*
 * Narrows a folder's mail list to one sender group identified by an address hash. Messages are
 * queried from the data store with that hash, and a message belongs to the list only when both its
 * hash and its folder id match. The title is the string passed to the constructor, not the
 * folder's display name.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Threading;

namespace BelriVo.Core.UI.Models.MailList
{
    public class FolderMailGroupMailListPageModelAccessor : FolderMailListPageModelAccessor
    {
        internal string AddressHash { get; }

        /// <summary>
        /// Fixed at construction, so it overrides the folder-based display name computed by the
        /// base class.
        /// </summary>
        public override string Title { get; }

        public override string AnalyticsScreenName => GetAnalyticsFolderNameResolver().ResolvFolderName(Folder) + "_送信者別に見る(送信者別一覧)";

        public override string Tag { get; } = "FolderMailGroupMailListPageModelAccessor";

        public FolderMailGroupMailListPageModelAccessor(IAccount account, IFolder folder,
            string addressHash,
            IFolderDisplayResolver folderDisplayResolver, string title) : base(account, folder, folderDisplayResolver)
        {
            AddressHash = addressHash;
            Title = title;
        }

        /// <summary>
        /// Uses the same load option and the same Unix-millisecond conversion of olderTo as the
        /// folder query, but also passes AddressHash so the query is limited to the sender group.
        /// </summary>
        protected override IObservable<IMessage> GetMessagesInFolderRx(CommonDataStore dataStore, IAccount account, long folderId, int num, HashSet<long> messageIdFilter, DateTime olderTo = default(DateTime), bool loadMinimum = false, CancellationToken token = default(CancellationToken))
        {
            var loadOption = new MessageLoadOptionBuilder()
                                .MinimumLoad(loadMinimum)
                                .Build();
            return dataStore.GetMessageListInMailGroupRx(account, folderId, AddressHash, num, messageIdFilter, loadOption, DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo));
        }

        /// <summary>
        /// For example, a message in this folder whose AddressHash differs is rejected before the
        /// base folder-id check runs.
        /// </summary>
        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            return (message.AddressHash == AddressHash) &&
                base.HasMessage(dataStore, message);
        }
    }
}
