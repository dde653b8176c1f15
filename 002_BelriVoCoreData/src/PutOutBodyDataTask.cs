/*
 * Moves message bodies held inline in the main realm out to local storage and into per-table
 * search-text realms, in batches, until none remain or a time budget runs out. Execute starts the
 * checker and seeds _dbSize from existing search tables via CalcDBSize. It then repeatedly takes
 * up to UpdateUnit messages that still have BodyData and passes each to PutOutBodyData inside one
 * write transaction. PutOutBodyData picks a search table through AllocateSearchTextTable, updates
 * _dbSize, clears the inline fields and writes the text to the search realm cached in _searchDB.
 * Execute disposes that realm at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using Realms;

namespace BelriVo.Core.Data
{
    internal class PutOutBodyDataTask
    {
        /// <summary>
        /// Lets callers decide when batching stops: Execute calls Prepare once at the start,
        /// CanExecute before every message, and Dispose when it ends.
        /// </summary>
        public interface IExecuteChecker : IDisposable
        {
            void Prepare();
            bool CanExecute();
        }

        internal class DefaultChecker : IExecuteChecker
        {
            private long _timeount { get; }
            private System.Diagnostics.Stopwatch _stopwatch { get; } = new System.Diagnostics.Stopwatch();
            internal DefaultChecker(long timeout)
            {
                _timeount = timeout;
            }
            public bool CanExecute()
            {
                // The timeout is in milliseconds and counted from Prepare; before Prepare the
                // watch reads 0, so CanExecute is true for any positive timeout.
                return _stopwatch.ElapsedMilliseconds < _timeount;
            }

            public void Dispose()
            {
                _stopwatch.Stop();
            }

            public void Prepare()
            {
                _stopwatch.Start();
            }
        }

        internal const int UpdateUnit = 10;

        (int, RealmWrapper) _searchDB { get; set; } = (-1, null);
        /// <summary>
        /// Maps each search table id to the summed SearchTextSize of its messages. CalcDBSize fills
        /// it, and AllocateSearchTextTable and PutOutBodyData keep it current. The cache field
        /// above holds one open search realm by table id, with -1 meaning none is open.
        /// </summary>
        internal Dictionary<int, int> _dbSize { get; } = new Dictionary<int, int>();
        private IExecuteChecker _checker { get; }

        internal PutOutBodyDataTask(IExecuteChecker checker)
        {
            _checker = checker;
        }

        internal PutOutBodyDataTask(long timeout)
            : this(new DefaultChecker(timeout))
        {
        }

        internal Task ExecuteAsync()
        {
            return Task.Run(() =>
            {
                Execute();
            });
        }

        internal void Execute()
        {
            using(_checker)
            {
                _checker.Prepare();
                CalcDBSize();

                try
                {
                    using (var realm = new DefaultRealmFactory().GetInstance())
                    {
                        bool hasMore = false;
                        // The loop repeats only while the last check passed, so a full chunk
                        // processed in time leads to another pass.
                        do
                        {
                            using (var trans = realm.BeginWrite())
                            {
                                // Only the first chunk is used: once processed, those messages
                                // have null BodyData and fall out of the next query, so each pass
                                // picks up the next ones.
                                var lists = realm.All<MessageObject>()
                                                .Where(arg => arg.BodyData != null)
                                                .Buffer(UpdateUnit)
                                                .ToList();
                                if (!lists.Any())
                                {
                                    // Nothing is left to move; returning here still disposes the
                                    // transaction and realm and runs the finally block.
                                    return;
                                }
                                foreach(var message in lists.First())
                                {
                                    // Checked before each message. When time runs out mid-chunk,
                                    // the messages already done are still committed and the loop
                                    // ends.
                                    hasMore = _checker.CanExecute();
                                    if (!hasMore)
                                    {
                                        break;
                                    }
                                    PutOutBodyData(realm, message);
                                }
                                trans.Commit();
                                
                            }
                        } while (hasMore);
                    }
                }
                finally
                {
                    // Closes the last cached search-text realm opened by PutOutBodyData.
                    _searchDB.Item2?.Dispose();
                }
            }
        }

        internal void CalcDBSize()
        {
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                foreach(var searchTable in realm.All<SearchTextTableObject>())
                {
                    // A table with no owning messages gets size 0.
                    var size = searchTable.Owners.ToList().Sum(arg => arg.SearchTextSize);
                    _dbSize[searchTable.SearchTableId] = size;
                }
            }
        }

        internal void AllocateSearchTextTable(RealmWrapper realm, MessageObject obj)
        {
            // Takes the lowest-id table whose tracked size is below the limit; tables missing from
            // _dbSize are skipped.
            foreach(var searchTable in realm.All<SearchTextTableObject>().OrderBy(arg => arg.SearchTableId))
            {
                int size;
                if (_dbSize.TryGetValue(searchTable.SearchTableId, out size)
                    && size < DatabaseManager.GetMessageLimitInSearchTable())
                {
                    obj.SearchTable = searchTable;
                    return;
                }
            }
            // When no table has room, the new id is one past the highest existing id, or 0 when
            // there are none: ids 0 and 1 give 2.
            int tableId = 0;
            if (realm.All<SearchTextTableObject>().Any())
            {
                tableId = realm.All<SearchTextTableObject>().ToList().Max(arg => arg.SearchTableId) + 1;
            }
            var table = new SearchTextTableObject() {
                SearchTableId = tableId
            };
            realm.Add(table, false);
            obj.SearchTable = table;
            // Registering the new id here lets PutOutBodyData's _dbSize[tableId] += find the key.
            _dbSize[tableId] = 0;
        }

        private void PutOutBodyData(RealmWrapper realm, MessageObject message)
        {
            string om = message.BodyData;
            if (om != null)
            {
                message.BodyDataUrl = LocalStorageUtility.WriteString(om);
            }
            // A table is assigned on every call, even if the message already had one.
            AllocateSearchTextTable(realm, message);
            string searchText = 
                1 == message.ContentType
                ? message.HtmlInnerText
                : om;
            int oldSearchTextSize = message.SearchTextSize;

            message.SearchTextSize = searchText != null ? Encoding.UTF8.GetByteCount(searchText) : 0;

            int tableId = message.SearchTable.SearchTableId;
            // Size is added only when the message had no recorded size, so a message with a
            // nonzero old size adds nothing to the table again.
            if (oldSearchTextSize == 0)
            {
                _dbSize[tableId] += message.SearchTextSize;
            }
            message.BodyData = null;
            message.HtmlInnerText = null;

            RealmWrapper search;
            // Reuses the open realm when consecutive messages share a table. Otherwise the
            // previous realm is disposed before the next is opened, so at most one is open.
            if (_searchDB.Item1 == tableId)
            {
                search = _searchDB.Item2;
            }
            else
            {
                _searchDB.Item2?.Dispose();
                search = new SearchTextRealmFactory(tableId).GetInstance();
                _searchDB = (tableId, search);
            }
            search.Write(() => {
                // Updates an existing entry for the same message id instead of adding a second
                // one.
                var existing = search.Find<SearchTextObject>(message.MessageId);
                if (existing != null)
                {
                    existing.ContentType = message.ContentType;
                    existing.SearchText = searchText;
                    return;
                }
                search.Add(new SearchTextObject() {
                    MessageId = message.MessageId,
                    ContentType = message.ContentType,
                    SearchText = searchText
                },
                false);
            });
        }
    }
}
