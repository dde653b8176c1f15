/*
 * Lists up to _num messages in one folder that have a server UID but no received body structure.
 * It returns their message id and UID, newest first, on a background task.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;
using System.Threading.Tasks;
using System.Reactive.Linq;

namespace BelriVo.Core.Data
{
    internal class GetBodyStructureUnReceivedTask
    {
        private long _folderId { get; }

        private int _num { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderId">取得するメールグループがあるフォルダID</param>
        /// <param name="num">条件を満たす新しい方から取得する件数</param>
        internal GetBodyStructureUnReceivedTask(long folderId, int num)
        {
            _folderId = folderId;
            _num = num;
        }

        internal Task<IEnumerable<UidData>> ExecuteAsync() => Task.Run(() =>
        {
            return Execute();
        });

        private IEnumerable<UidData> Execute()
        {
            var result = new List<UidData>();
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var folderObj = realm.Find<FolderObject>(_folderId);
                if (folderObj == null)
                {
                    return result;
                }

                // Copies made locally carry Uid -1, so the Uid > 0 test leaves them out. A missing
                // folder yields an empty list instead of an error.
                folderObj.Messages.Where(arg => arg.Uid > 0 && !arg.IsBodyStructureReceived)
                    .OrderByDescending(arg => arg.Date).Take(_num)
                    .ForEach(obj =>
                    {
                        result.Add(
                            new UidData()
                            {
                                MessageId = obj.MessageId,
                                Uid = obj.Uid
                            });
                    });
            }

            return result;
        }
    }
}
