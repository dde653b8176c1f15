/*
 * Builds the mail group for one address hash in one folder: its latest message and whether any
 * message is unread. Runs on a background task.
 */
using System.Linq;
using BelriVo.Core.Data.Models;
using System.Threading.Tasks;
using System.Reactive.Linq;

namespace BelriVo.Core.Data
{
    internal class GetMailGroupInFolderWithAddressHashTask
    {
        private long _folderId { get; }

        private string _addressHash { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="folderId">取得するメールグループのあるフォルダID</param>
        /// <param name="addressHash">検索する条件のAddressのハッシュ値(デフォルトNOT_YET_TEXT)</param>
        internal GetMailGroupInFolderWithAddressHashTask(long folderId, string addressHash)
        {
            _folderId = folderId;
            _addressHash = addressHash;
        }

        internal Task<MailGroupData> ExecuteAsync() => Task.Run(() =>
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                var folderObj = realm.Find<FolderObject>(_folderId);

                if (folderObj == null)
                {
                    return null;
                }

                // Returns null both for a missing folder and for a hash with no messages, since
                // CreateMailGroupData returns null on empty input.
                return MailGroupTaskUtil.CreateMailGroupData(
                    folderObj.Messages.Where(arg => arg.AddressHash == _addressHash));
            }
        });
        
    }
}
