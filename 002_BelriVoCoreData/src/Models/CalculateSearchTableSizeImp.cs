/*
 * Keeps a per-table cache of search database sizes in bytes. GetSearchDbSize reads a table's file
 * size once and then serves the cached value, while IncreaseSearchTextSize and
 * DecreaseSearchTextSize adjust the cached figure as messages are added or removed, so the file is
 * not re-read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelriVo.Core.Data.Models
{
    // 各SearchTableのサイズ計算を行う
    internal class CalculateSearchTableSizeImp : ICalculateSearchTableSize
    {
        // SearchTableのDBファイルのサイズ
        public long GetSearchDbSize(SearchTextTableObject table)
        {
            if (table == null)
            {
                return 0;
            }

            // キャッシュがある場合はキャッシュに入っている値を返す
            long size;
            if (_dbSize.TryGetValue(table.SearchTableId, out size))
            {
                return size;
            }

            // キャッシュにはいっていない場合はファイルから取得する
            size = new SearchTextRealmFactory(table.SearchTableId).GetDbSize();
            _dbSize[table.SearchTableId] = size;
            return size;
        }

        public void IncreaseSearchTextSize(MessageObject messageObject)
        {
            // The id is null when the message, its search table or both are null; such messages
            // leave the cache untouched.
            int? tableId = messageObject?.SearchTable?.SearchTableId;
            if (tableId == null)
            {
                return;
            }

            long size;
            // A table with no cached entry starts from 0, and GetSearchDbSize then returns this
            // running total instead of reading the file.
            if (!_dbSize.TryGetValue((int)tableId, out size))
            {
                size = 0;
            }
            _dbSize[(int) tableId] = size + messageObject.SearchTextSize;
        }

        public void DecreaseSearchTextSize(SearchTextTableObject table, int size)
        {
            if (table == null || size <= 0)
            {
                return;
            }
            int id = table.SearchTableId;
            long nowSize;
            // Tables with no cached size are skipped; the next GetSearchDbSize call reads them
            // from the file.
            if (!_dbSize.TryGetValue(id, out nowSize))
            {
                return;
            }

            // The total is clamped at zero, for example a cached 100 minus 150 stores 0 rather
            // than -50.
            _dbSize[id] = Math.Max(nowSize - size, 0);
        }

        /// <summary>
        /// Maps SearchTableId to a size in bytes. It is a plain Dictionary, so concurrent callers
        /// must not share one instance without locking.
        /// </summary>
        private readonly Dictionary<int, long> _dbSize = new Dictionary<int, long>();
    }
}
