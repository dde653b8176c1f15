/*
 * Reads the field conditions of each requested folder and returns them as one DistributionData per
 * folder found. The work runs on a background task against a single realm.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using Realms;

namespace BelriVo.Core.Data
{
    internal class GetDistributionListTask
    {
        private IList<long> FolderIds { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderIds">ディストリビューションリストを取得するフォルダIDのリスト</param>
        internal GetDistributionListTask(IEnumerable<long> folderIds)
        {
            FolderIds = new List<long>(folderIds);
        }

        internal Task<IList<DistributionData>> ExecuteAsync()
        {
            return Task.Run(() => { return Execute(); });
        }

        private IList<DistributionData> Execute()
        {
            var list = new List<DistributionData>();

            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                foreach (var folderId in FolderIds)
                {
                    var obj = realm.Find<FolderObject>(folderId);
                    // Ids with no folder are skipped. The output keeps the input order but can be
                    // shorter, so a position in the result need not match the same position in
                    // FolderIds.
                    if (obj == null)
                    {
                        continue;
                    }

                    var fieldConditions =
                        obj.FieldConditionList.Select(arg => arg.ToFieldConditionData()).ToList();
                    list.Add(new DistributionData(folderId, fieldConditions));
                }
            }

            return list;
        }
    }
}
