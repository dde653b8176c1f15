/*
 * Runs a stored search condition over the main realm and streams the matching messages as
 * MessageData. The constructor copies the folder and address lists from the container. On
 * subscription, ExecuteRx builds the condition through SearchCondition and orders the results
 * newest first. It keeps messages whose first owner folder is a search target, takes _num, drops
 * ids in _messageIdFilter, then completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using Realms;

namespace BelriVo.Core.Data
{
    internal class SearchTask
    {
        private OperateConditionData _data { get; }
        private IEnumerable<long> _folderIds { get; }
        private IEnumerable<string> _registerdAddresses { get; }
        private IEnumerable<string> _fromAddresses { get; }
        private int _num { get; }
        private HashSet<long> _messageIdFilter { get; }
        private MessageLoadOptionData _option { get; }

        public SearchTask(
            OperateConditionData data,
            FilterConditionContainer filterConditionContainer,
            int num,
            HashSet<long> messageIdFilter,
            MessageLoadOptionData option
        )
        {
            _data = data;
            _folderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            _registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            _fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
            _num = num;
            _messageIdFilter = messageIdFilter;
            _option = option;
        }

         internal  IObservable<MessageData> ExecuteRx()
        {
            return System.Reactive.Linq.Observable.Create<MessageData>(observer =>
            {
                using(var realm = new DefaultRealmFactory().GetInstance())
                {
                    // The id filter runs after Take, so fewer than _num messages can be emitted. A
                    // null filter keeps every message, since null != true.
                    foreach(var message in SearchCondition(realm, _data).OrderByDescending(arg => arg.Date).Where(arg => _folderIds.Cast<long?>().Contains(arg.Owners.FirstOrDefault()?.FolderId)).Take(_num).Where(arg => _messageIdFilter?.Contains(arg.MessageId) != true))
                    {
                        observer.OnNext(message.ToMessageData(_option));
                    }
                }
                observer.OnCompleted();
                // All values are pushed during subscription, before this no-op disposable is
                // returned, so unsubscribing cannot stop the emission.
                return () => {};
            });
        }

        internal IEnumerable<MessageObject> SearchCondition(RealmWrapper realm, OperateConditionData condition)
        {
            return RealmSearchOperateConditionBuilder.NewOperateCondition(condition, _registerdAddresses, _fromAddresses, new DefaultSearchResultFilter()).Execute(realm);
        }

    }
}
