using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using BelriVo.Core;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.Utility;
using BelriVo.Core.Common.Utility;

namespace DRARINIX.Models.MailList
{
    /// <summary>
    /// Saved-mail list narrowed to one sender group, identified by AddressHash, across every
    /// account's local folder.
    /// </summary>
    public class LocalFolderMailGroupMailListPageModelAccessor : LocalFolderMailListPageModelAccessor
    {
        private readonly string _title;

        public override string Title => _title;

        public override string AnalyticsScreenName => "保存_送信者別に見る(送信者別一覧)";

        internal string AddressHash { get; }

        public LocalFolderMailGroupMailListPageModelAccessor(IList<IAccount> accounts, MailGroupItemModel item, IFolderDisplayResolver resolver, string title)
            : base(resolver, accounts)
        {
            this.AddressHash = item.AddressHash;
            this._title = title;
        }

        /// <summary>
        /// Each account's local folder is queried on its own, and the results are merged and sorted
        /// newest first. Up to num messages per account are read, and only the newest num of the
        /// merged results are returned. The folder list is read again on every call instead of
        /// using the cached IDs.
        /// </summary>
        protected internal override IObservable<IMessage> GetMessageAllLocalboxRx(CommonDataStore dataStore, int num, HashSet<long> messageIdFilter, DateTime olderTo = default, bool loadMinimum = false)
        {
            var option = new MessageLoadOptionBuilder()
                .MinimumLoad(loadMinimum)
                .Build();

            var time = DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(olderTo);

            var result = new List<IMessage>();

            foreach (var account in this._accountList)
            {
                IFolder folder = TaskUtil.GetResult(() => dataStore.GetFolderListAsync(account)).FirstOrDefault(a => a.FolderType == FolderType.Local);
                if (folder != null)
                {
                    result.AddRange(dataStore.GetMessageListInMailGroupRx(account, folder.FolderId, this.AddressHash, num, messageIdFilter, option, time).ToEnumerable());
                }
            }

            return result.OrderByDescending(a => a.Date).Take(num).ToObservable();
        }

        public override bool HasMessage(CommonDataStore dataStore, IMessage message)
        {
            // A message must match this group's sender hash and also belong to one of the local
            // folders.
            return message.AddressHash == this.AddressHash && base.HasMessage(dataStore, message);
        }
    }
}
