/*
 * Lists up to _num messages in one folder whose body or attachments still need downloading. It
 * returns their message id and server UID, newest first, using a background task and one realm
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;
using System.Threading.Tasks;
using System.Reactive.Linq;

namespace BelriVo.Core.Data
{
    internal class GetAllPartUnReceivedTask
    {
        private long _folderId { get; }

        private long _date { get; }

        private int _num { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderId">取得するメールグループがあるフォルダID</param>
        /// <param name="date">取得するメールグループの日付</param>
        /// <param name="num">条件を満たす新しい方から取得する件数</param>
        internal GetAllPartUnReceivedTask(long folderId, long date, int num)
        {
            _folderId = folderId;
            _date = date;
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

                // A message qualifies when it has a server UID (Uid > 0), a date at or after
                // _date, and a received body structure, and when either its body or at least one
                // attachment is not yet received. For example, with _num 20 and 50 matches, the 20
                // newest are returned. A missing folder yields an empty list.
                folderObj.Messages.Where(arg =>
                        arg.Uid > 0 && arg.Date >= _date &&
                        arg.IsBodyStructureReceived &&
                        (!arg.IsBodyReceived || arg.Attachment.Any(arg2 => !arg2.IsReceived)))
                    .OrderByDescending(arg => arg.Date).Take(_num)
                    .ForEach(obj =>
                    {
                        result.Add(
                            new UidData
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
