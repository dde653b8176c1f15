/*
 * Replaces the stored profile-icon list with a given list, while keeping any stored entry that is
 * at least as new. Execute snapshots the existing DefinedProfileIconObject records as data and
 * removes them all. It then adds one object for each incoming entry with a non-empty address,
 * choosing between the snapshot copy and the incoming entry by LastModified, all within one write
 * transaction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class CreateDefinedProfileIconListTask
    {
        readonly List<DefinedProfileIconData> _definedProfileIconDataList = new List<DefinedProfileIconData>();

        public CreateDefinedProfileIconListTask(IEnumerable<DefinedProfileIconData> dataList)
        {
            _definedProfileIconDataList.AddRange(
                dataList
            );
        }

        internal async Task<bool> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal bool Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            using (var transaction = realm.BeginWrite())
            {
                // The snapshot is taken before RemoveAll because removed managed objects can no
                // longer be read, and converting them to data keeps their values.
                var copyList = realm
                .All<DefinedProfileIconObject>()
                .ToList()
                .Select(m => m.ToDefinedProfileIconData())
                .ToList();

                // delete All
                realm.RemoveAll<DefinedProfileIconObject>();

                // add All
                foreach (var newData in _definedProfileIconDataList)
                {
                    if (!string.IsNullOrEmpty(newData.Address))
                    {
                        var sameItem = copyList.FirstOrDefault(copyData => copyData.Address == newData.Address);

                        // Ties keep the stored copy: with stored 10, an incoming 10 or 8 keeps the
                        // stored entry and an incoming 12 replaces it. A stored address that is
                        // missing from the incoming list is not added back.
                        if (sameItem != null && sameItem.LastModified >= newData.LastModified)
                        {
                            realm.Add(new DefinedProfileIconObject(sameItem), false);
                        }
                        else
                        {
                            realm.Add(new DefinedProfileIconObject(newData), false);
                        }
                    }
                }

                // commit
                transaction.Commit();

                return true;
            }
        }
    }
}
