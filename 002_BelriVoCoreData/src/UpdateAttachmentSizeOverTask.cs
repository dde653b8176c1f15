/*
 * Marks one attachment, found by its Url, as over the size limit and records its size, inside a
 * write transaction on a worker thread. It returns the updated attachment data, or null when the
 * Url matches nothing; the transaction commits either way.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Utility;
using Realms;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    class UpdateAttachmentSizeOverTask {

        string _attachmentUrl { get; }
        int _size { get; }

        internal UpdateAttachmentSizeOverTask(string attachmentUrl, int size) {
            this._attachmentUrl = attachmentUrl;
            this._size = size;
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
                        // Only IsSizeOver and Size change here; IsReceived keeps its stored value.
                        attachmentObject.IsSizeOver = true;
                        attachmentObject.Size = this._size;
                        loadedAttachment = attachmentObject.ToAttachmentData();
                    }
                    trans.Commit();
                }
            }

            return loadedAttachment;
        }
    }
}
