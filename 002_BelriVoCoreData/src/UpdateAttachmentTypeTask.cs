/*
 * Changes the type of one attachment, found by its Url, and reruns filter matching for its
 * message, all in one write transaction on a worker thread. The return value is the attachment
 * data after the type change, or null when the Url matches nothing; the transaction commits either
 * way.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Utility;
using Realms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    class UpdateAttachmentTypeTask {

        string _attachmentUrl { get; }
        int _type { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<String> _registerdAddresses { get; }
        IEnumerable<String> _fromAddresses { get; }

        /// <summary>
        /// Copies each filter-condition sequence, so changes the caller makes afterwards do not
        /// affect this task.
        /// </summary>
        internal UpdateAttachmentTypeTask(string attachmentUrl, int type, FilterConditionContainer filterConditionContainer) {
            this._attachmentUrl = attachmentUrl;
            this._type = type;
            this._searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            this._registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            this._fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }

        internal Task<AttachmentData> ExecuteAsync() {
            return Task.Run(() => {
                return this.UpdateAttachment();
            });
        }

        AttachmentData UpdateAttachment() {
            AttachmentData loadedAttachment = null;
            using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                using (var trans = realm.BeginWrite()) {
                    var attachmentObject = realm.Find<AttachmentObject>(this._attachmentUrl);
                    if (attachmentObject != null) {
                        attachmentObject.Type = this._type;
                        // The result is built before the filters run and already carries the new
                        // Type.
                        loadedAttachment = attachmentObject.ToAttachmentData();

                        // Only the first message in the attachment's Owners is refiltered. With no
                        // owner, messageId is null and no filter runs.
                        var messageId = attachmentObject.Owners.ToList().FirstOrDefault()?.MessageId;
                        if (messageId is long id) {
                            var applyFilterTask = new ApplyFilterTask(this._searchTargetFolderIds, new long[] { id }, this._registerdAddresses, this._fromAddresses);
                            applyFilterTask.Execute(realm);
                        }
                    }

                    trans.Commit();
                }
            }

            return loadedAttachment;
        }
    }
}
