/*
 * Deletes attachment records from the database and then their stored files. ExecuteAsync runs
 * RemoveAttachment on a worker thread. Inside one write transaction it removes each attachment
 * record found by its Url and reruns filter matching for the owning message. After the commit it
 * deletes the local file for every attachment passed in.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Utility;
using Realms;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    class RemoveAttachmentTask {

        long _msgId { get; }
        IList<AttachmentData> _attachments { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<String> _registerdAddresses { get; }
        IEnumerable<String> _fromAddresses { get; }

        internal RemoveAttachmentTask(long msgId, IList<AttachmentData> attachments, FilterConditionContainer filterConditionContainer) {
            this._msgId = msgId;
            this._attachments = new List<AttachmentData>(attachments);
            this._searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            this._registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            this._fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }

        internal Task<bool> ExecuteAsync() {
            return Task.Run(() => {
                return this.RemoveAttachment();
            });
        }

        async Task<bool> RemoveAttachment() {
            using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                using (var trans = realm.BeginWrite()) {

                    var message = realm.Find<MessageObject>(this._msgId);
                    // When no message has _msgId, no records are removed and no filter runs, but
                    // the file deletion below still happens.
                    if (message != null) {
                        foreach (var a in this._attachments) {
                            // Attachment records are looked up by Url; entries without a matching
                            // record are skipped.
                            var ao = realm.Find<AttachmentObject>((a.Url));
                            if (ao != null) {
                                realm.Remove(ao);
                            }
                        }

                        var applyFilterTask = new ApplyFilterTask(this._searchTargetFolderIds, new long[] { this._msgId }, this._registerdAddresses, this._fromAddresses);
                        applyFilterTask.Execute(realm);
                    }

                    trans.Commit();
                }
            }

            // Files are deleted only after the transaction has committed and the realm is
            // disposed. A missing file is ignored, while any other exception faults the returned
            // task.
            foreach (var a in _attachments) {
                try {
                    await LocalStorage.DeleteFileAsync(a.Url);
                } catch (System.IO.FileNotFoundException) {
                    // Nothing to do
                }
            }
            // The result is true whenever no exception escapes.
            return true;
        }
    }
}
