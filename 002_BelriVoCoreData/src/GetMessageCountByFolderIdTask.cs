/*
 * Counts the messages in one folder on a worker thread, returning 0 when no folder has the given
 * ID; each call opens and disposes its own realm instance.
 */
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    internal class GetMessageCountByFolderIdTask {
        long FolderId { get; }


        internal GetMessageCountByFolderIdTask(long folderId) {
            FolderId = folderId;
        }

        internal Task<int> ExecuteAsync() {
            return Task.Run(() => {
                using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {

                    var folder = realm.Find<FolderObject>(this.FolderId);
                    if (folder == null) {
                        return 0;
                    }

                    var messages = folder.Messages;
                    return messages.Count();

                }

            });

        }

    }
}
