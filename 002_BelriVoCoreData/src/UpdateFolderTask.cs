/*
 * Applies a set of updaters to each requested folder inside one write transaction and returns the
 * folders' data after the changes. Runs on a background task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using Realms;

namespace BelriVo.Core.Data
{
    internal class UpdateFolderTask
    {
        private IEnumerable<FolderUpdateContainer> FolderContainers { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderContainers">更新するFolderの情報</param>
        internal UpdateFolderTask(IEnumerable<FolderUpdateContainer> folderContainers)
        {
            FolderContainers = new List<FolderUpdateContainer>(folderContainers);
        }

        internal Task<IList<FolderData>> ExecuteAsync()
        {
            return Task.Run(() => { return Execute(); });
        }

        private IList<FolderData> Execute()
        {
            var list = new List<FolderData>();

            // All folders share one transaction, so an exception in any updater leaves every
            // folder unchanged.
            using (var realm = new DefaultRealmFactory().GetInstance())
            using (var transaction = realm.BeginWrite())
            {
                foreach (var container in FolderContainers)
                {
                    var obj = realm.Find<FolderObject>(container.FolderId);
                    if (obj == null)
                    {
                        continue;
                    }

                    // Updaters run in the order given, and each one sees the changes of the ones
                    // before it. A missing folder is skipped and has no entry in the result.
                    foreach (var updater in container.FolderUpdaters)
                    {
                        updater.ApplyValue(realm, obj);
                    }

                    var result = obj.ToFolderData();
                    list.Add(result);
                }

                // The FolderData values were taken inside the transaction, after all updaters ran.
                transaction.Commit();
                return list;
            }
        }
    }
}
