/*
 * Hands out new ids and search-table slots from the Realm database. One CurrentIdObject row holds
 * the running counters for messages, folders, accounts, filters and sync operations. Each Get-next
 * method calls CheckDatabase to create that row if it is missing, then raises the matching counter
 * on the managed object. Body and attachment ids are random GUIDs under fixed path prefixes
 * instead. The search-table methods find or add a SearchTextTableObject whose size, as measured by
 * the given ICalculateSearchTableSize, is under a limit. Counter changes and added rows are
 * writes, so callers need an open write transaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BelriVo.Core.Data.Models;
using Realms;
using Realms.Exceptions;

namespace BelriVo.Core.Data
{
    public class DatabaseManager
    {
        private DatabaseManager()
        {
        }

        /// <summary>
        /// Kept only in DEBUG builds. The check passes only when Write raises
        /// RealmInvalidTransactionException, which the code treats as a transaction already being
        /// open; otherwise it throws.
        /// </summary>
        [Conditional("DEBUG")]
        private static void CheckTransaction(RealmWrapper realm)
        {
            try
            {
                realm.Write(() => { });
                throw new DatabaseManagerInvalidTransactionException();
            }
            catch (RealmInvalidTransactionException)
            {
                //OK
            }
        }

        private static void CheckDatabase(RealmWrapper realm)
        {
            // The add needs an open write transaction; without one, Realm's exception is rethrown
            // as DatabaseManagerInvalidTransactionException.
            if (realm.All<CurrentIdObject>().FirstOrDefault() == null)
            {
                try
                {
                    realm.Add(new CurrentIdObject(), update: false);
                }
                catch (RealmInvalidTransactionException e)
                {
                    throw new DatabaseManagerInvalidTransactionException("Invalid Transaction", e);
                }
            }
        }

        // メッセージID用 {{{
        internal static List<long> GetNextMessageId(RealmWrapper realm, int num)
        {
            CheckDatabase(realm);

            var ret = new List<long>();
            var currentIdObj = realm.All<CurrentIdObject>().First();
            // Ids run on from the stored value: with MessageId at 10 and num 3, the result is 11,
            // 12, 13 and 13 is stored. A num of 0 or below returns an empty list and leaves the
            // counter as it was.
            for (int i = 0; i < num; i++)
            {
                currentIdObj.MessageId++;
                ret.Add(currentIdObj.MessageId);
            }

            return ret;
        }

        internal static long GetNextMessageId(RealmWrapper realm)
        {
            return GetNextMessageId(realm, 1).First();
        }
        // }}}

        public static string BodyIdPrefix { get; } = "Body";

        internal static string GenerateBodyId()
        {
            // "N" gives 32 hex digits without hyphens, and Path.Combine puts the platform's
            // directory separator between the prefix and those digits.
            string tmp = Guid.NewGuid().ToString("N");
            return Path.Combine(DatabaseManager.BodyIdPrefix, tmp);
        }

        //アカウントID {{{
        internal static int GetNextAccountId(RealmWrapper realm)
        {
            CheckDatabase(realm);

            var currentIdObj = realm.All<CurrentIdObject>().First();
            // Returns the value after the increment, so a counter at 0 yields 1 first.
            var id = currentIdObj.AccountId;
            currentIdObj.AccountId = id + 1;
            return currentIdObj.AccountId;
        }
        //}}}

        internal static List<long> GetNextFolderId(RealmWrapper realm, int num)
        {
            CheckDatabase(realm);

            var ret = new List<long>();
            var currentIdObj = realm.All<CurrentIdObject>().First();
            for (int i = 0; i < num; i++)
            {
                currentIdObj.FolderId++;
                ret.Add(currentIdObj.FolderId);
            }

            return ret;
        }

        internal static long GetNextFolderId(RealmWrapper realm)
        {
            return GetNextFolderId(realm, 1).First();
        }

        // Attachments {{{
        public static string AttachmentIdPrefix { get; } = "Attachments";

        internal static string GenerateAttachmentId()
        {
            string tmp = Guid.NewGuid().ToString("N");
            return Path.Combine(DatabaseManager.AttachmentIdPrefix, tmp);
        }

        // }}}

        //フィルターID {{{
        internal static int GetNextFilterId(RealmWrapper realm)
        {
            CheckDatabase(realm);

            var currentIdObj = realm.All<CurrentIdObject>().First();
            var id = currentIdObj.FilterId;
            currentIdObj.FilterId = id + 1;
            return currentIdObj.FilterId;
        }

        //}}}

        // 同期操作ID {{{
        internal static long GetNextSyncOperationId(RealmWrapper realm)
        {
            CheckDatabase(realm);

            var currentIdObj = realm.All<CurrentIdObject>().First();
            var id = currentIdObj.SyncOperationId;
            currentIdObj.SyncOperationId = id + 1;
            return currentIdObj.SyncOperationId;
        }

        // }}}

        //検索テーブル {{{
        internal static long GetMessageLimitInSearchTable()
        {
            // 200 × 1024 × 1024 = 209,715,200, computed in int and then widened to long.
            return 200 * 1024 * 1024;
        }

        internal static SearchTextTableObject GetSearchTable(RealmWrapper realm, ICalculateSearchTableSize method)
        {
            return GetSearchTable(realm, GetMessageLimitInSearchTable(), method);
        }

        internal static SearchTextTableObject GetSearchTable(RealmWrapper realm, long limit, ICalculateSearchTableSize method)
        {
            // Returns the first table in query order whose size is strictly below limit. A table
            // exactly at limit is passed over here, yet IsSizeOver reports that same table as not
            // over.
            foreach (var tbl in realm.All<SearchTextTableObject>())
            {
                if (method.GetSearchDbSize(tbl) < limit)
                {
                    return tbl;
                }
            }
            //作成する
            var newId = 0;
            // A new id continues past the highest existing one: with full tables 0 and 3 the new
            // table is 4, and with no tables it is 0.
            if (realm.All<SearchTextTableObject>().Any())
            {
                newId = realm.All<SearchTextTableObject>().ToList().Max(arg => arg.SearchTableId) + 1;
            }
            var tmp = new SearchTextTableObject { SearchTableId = newId };
            realm.Add<SearchTextTableObject>(tmp, update: false);
            return tmp;
        }

        internal static bool IsSizeOver(RealmWrapper realm, int searchTableId, long limit, ICalculateSearchTableSize method)
        {
            var tbl = realm.Find<SearchTextTableObject>(searchTableId);
            // An id with no matching table counts as not over.
            return tbl != null && method.GetSearchDbSize(tbl) > limit;
        }

        internal static bool IsSizeOver(RealmWrapper realm, int searchTableId, ICalculateSearchTableSize method)
        {
            return IsSizeOver(realm, searchTableId, GetMessageLimitInSearchTable(), method);
        }

        // }}}
    }
}
