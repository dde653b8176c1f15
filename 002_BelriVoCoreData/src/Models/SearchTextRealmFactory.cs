/*
 * Supplies the Realm configuration for numbered search-text database files and decides when each
 * one is compacted. Each instance maps a number to the file name searchtext_{number}.realm and
 * passes both to SearchTextRealmConfiguration, while the base factory calls the overrides here.
 * Compaction is reported as needed only until it has been done once per number, tracked in a
 * static set shared by every instance.
 */
using System.Collections.Generic;
using System.Linq;
using Realms;

namespace BelriVo.Core.Data.Models
{
    public class SearchTextRealmFactory : BaseRealmFactory
    {
        internal const string SearchDbName = "searchtext_0.realm";

        /// <summary>
        /// Shared across instances, so once number 3 finishes compaction, any later factory for 3
        /// reports no need until ClearCheckCompaction empties the set.
        /// </summary>
        private static HashSet<int> sCheckCompaction { get; } = new HashSet<int>();
        private string _defaultDbPath { get; }
        private int _number { get; }

        public SearchTextRealmFactory() : this(0)
        {
        }

        /// <summary>
        /// The string constructor runs first and sets the path, then _number is set; for example 2
        /// gives searchtext_2.realm with _number 2.
        /// </summary>
        public SearchTextRealmFactory(int number) : this($"searchtext_{number}.realm")
        {
            _number = number;
        }

        /// <summary>
        /// Leaves _number at 0, so any name passed here shares compaction tracking with database 0.
        /// </summary>
        internal SearchTextRealmFactory(string dbName)
        {
            _defaultDbPath = dbName;
        }

        protected override CustomRealmConfiguration GetCustomRealmConfiguration()
        {
            return new SearchTextRealmConfiguration(_defaultDbPath, _number);
        }

        protected override void Migrate(Migration migration, ulong oldSchemaVersion)
        {
            var newMessages = migration.NewRealm.All<MessageObject>();
            var oldMessages = migration.OldRealm.DynamicApi.All("MessageObject");

            for (var i = 0; i < newMessages.Count(); i++)
            {
                var newMessage = newMessages.ElementAt(i);
                var oldMessage = oldMessages.ElementAt(i);
            }
        }

        protected override bool IsNeedCompaction() => !sCheckCompaction.Contains(_number);

        protected override void DoneCompaction() => sCheckCompaction.Add(_number);

        protected override bool IsNotifyCompaction() => false;

        internal void ClearCheckCompaction()
        {
            sCheckCompaction.Clear();
        }
    }

    internal static class RealmFactoryExtension
    {
        internal static long GetDbSize(this BaseRealmFactory self) => self.GetDBFileSize(self.GetRealmConfiguration());
    }
}
