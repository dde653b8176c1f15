using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// Adds a filter under a new id, with no messages yet; the rules are applied separately.
    /// </summary>
    internal class CreateFilterTask
    {
        FilterData _data { get; }

        internal CreateFilterTask(FilterData data)
        {
            _data = data;
        }

        internal Task<FilterData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    _data.FilterId = DatabaseManager.GetNextFilterId(realm);
                    var obj = new FilterObject { FilterId = _data.FilterId };
                    obj.SetFilterConditions(_data);
                    realm.Add(obj, false);
                    transaction.Commit();
                    return obj.ToFilterData();
                }
            });
        }
    }

    /// <summary>
    /// Fills a filter with every message in the search target folders that meets its rules,
    /// replacing the messages it had.
    /// </summary>
    internal class ApplyFilteringRulesTask
    {
        long _filterId { get; }
        FilterConditionContainer _container { get; }

        internal ApplyFilteringRulesTask(long filterId, FilterConditionContainer container)
        {
            _filterId = filterId;
            _container = container;
        }

        internal Task<FilterData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    var filter = realm.Find<FilterObject>(_filterId);
                    if (filter == null)
                    {
                        return null;
                    }
                    var folderIds = new HashSet<long>(_container.SearchTargetFolderIds);
                    var messages = RealmSearchOperateConditionBuilder.NewOperateCondition(filter.OperateCondition?.ToOperateConditionData(),
                            _container.RegisterdAddresses, _container.FromAddresses, new DefaultSearchResultFilter())
                        .Execute(realm)
                        .Where(arg => arg.Owners.FirstOrDefault() is FolderObject folder && folderIds.Contains(folder.FolderId))
                        .ToList();
                    filter.Messages.Clear();
                    messages.ForEach(filter.Messages.Add);
                    transaction.Commit();
                    return filter.ToFilterData();
                }
            });
        }
    }

    /// <summary>
    /// Checks the given messages against every filter again, so each filter holds them exactly
    /// when they meet its rules.
    /// </summary>
    internal class ResetFilteredMessageTask
    {
        IList<long> _messageIds { get; }
        FilterConditionContainer _container { get; }

        internal ResetFilteredMessageTask(IEnumerable<long> messageIds, FilterConditionContainer container)
        {
            _messageIds = new List<long>(messageIds);
            _container = container;
        }

        internal Task ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    new ApplyFilterTask(_container.SearchTargetFolderIds, _messageIds, _container.RegisterdAddresses, _container.FromAddresses).Execute(realm);
                    transaction.Commit();
                }
            });
        }
    }

    /// <summary>
    /// Turns the mail group display of a filter on or off; null when the filter does not exist.
    /// </summary>
    internal class UpdateIsMailGroupModeOnFilterTask
    {
        long _filterId { get; }
        bool _isMailGroupMode { get; }

        internal UpdateIsMailGroupModeOnFilterTask(long filterId, bool isMailGroupMode)
        {
            _filterId = filterId;
            _isMailGroupMode = isMailGroupMode;
        }

        internal Task<FilterData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    var filter = realm.Find<FilterObject>(_filterId);
                    if (filter == null)
                    {
                        return null;
                    }
                    filter.IsMailGroupMode = _isMailGroupMode;
                    transaction.Commit();
                    return filter.ToFilterData();
                }
            });
        }
    }

    /// <summary>
    /// All filters, by id.
    /// </summary>
    internal class GetFilterListTask
    {
        internal Task<IList<FilterData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return (IList<FilterData>)realm.All<FilterObject>().ToList().OrderBy(arg => arg.FilterId)
                        .Select(arg => arg.ToFilterData()).ToList();
                }
            });
        }
    }

    /// <summary>
    /// The unread message count of each given filter; unknown ids are skipped.
    /// </summary>
    internal class GetFilterUnreadCountListTask
    {
        IList<int> _filterIds { get; }

        internal GetFilterUnreadCountListTask(IList<int> filterIds)
        {
            _filterIds = new List<int>(filterIds);
        }

        internal Task<IList<FilterMessageData>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    return (IList<FilterMessageData>)_filterIds.Select(arg => realm.Find<FilterObject>(arg))
                        .Where(arg => arg != null)
                        .Select(arg => new FilterMessageData { FilterId = arg.FilterId, UnreadCount = arg.Messages.Count(m => !m.Read) })
                        .ToList();
                }
            });
        }
    }

    /// <summary>
    /// Removes a filter with its conditions; its messages stay.
    /// </summary>
    internal class DeleteFilterTask
    {
        FilterData _filter { get; }

        internal DeleteFilterTask(FilterData filter)
        {
            _filter = filter;
        }

        internal Task ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    realm.Find<FilterObject>(_filter.FilterId)?.RemoveFromRealm(realm);
                    transaction.Commit();
                }
            });
        }
    }

    /// <summary>
    /// Replaces a filter's name, mode and conditions and empties its messages until the rules are
    /// applied again; null when the filter does not exist.
    /// </summary>
    internal class UpdateFilterTask
    {
        FilterData _filter { get; }

        internal UpdateFilterTask(FilterData filter)
        {
            _filter = filter;
        }

        internal Task<FilterData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                using (var transaction = realm.BeginWrite())
                {
                    var obj = realm.Find<FilterObject>(_filter.FilterId);
                    if (obj == null)
                    {
                        return null;
                    }
                    obj.OperateCondition?.RemoveFromRealm(realm);
                    obj.OperateCondition = null;
                    obj.SetFilterConditions(_filter);
                    transaction.Commit();
                    return obj.ToFilterData();
                }
            });
        }
    }

    /// <summary>
    /// Whether a message in the search target folders meets the search condition.
    /// </summary>
    internal class IsInSearchResultTask
    {
        OperateConditionData _condition { get; }
        MessageData _message { get; }
        FilterConditionContainer _container { get; }

        internal IsInSearchResultTask(OperateConditionData condition, MessageData message, FilterConditionContainer container)
        {
            _condition = condition;
            _message = message;
            _container = container;
        }

        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                var ids = new[] { _message.MessageId };
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    var folderIds = new HashSet<long>(_container.SearchTargetFolderIds);
                    return RealmSearchOperateConditionBuilder.NewOperateCondition(_condition, _container.RegisterdAddresses,
                            _container.FromAddresses, new SearchResultFilterByMessageId(ids), ids)
                        .Execute(realm)
                        .Any(arg => arg.MessageId == _message.MessageId && arg.Owners.FirstOrDefault() is FolderObject folder && folderIds.Contains(folder.FolderId));
                }
            });
        }
    }

    /// <summary>
    /// Whether the filter holds the message.
    /// </summary>
    internal class IsInFilterTask
    {
        FilterData _filter { get; }
        MessageData _message { get; }

        internal IsInFilterTask(FilterData filter, MessageData message)
        {
            _filter = filter;
            _message = message;
        }

        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    var filter = realm.Find<FilterObject>(_filter.FilterId);
                    return filter != null && filter.Messages.Any(arg => arg.MessageId == _message.MessageId);
                }
            });
        }
    }
}
