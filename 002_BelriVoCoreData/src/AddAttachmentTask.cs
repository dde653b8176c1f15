/*
 * Adds new attachment records to a stored message and then reruns filter matching for that
 * message, all in one write transaction on a worker thread. ExecuteAsync hands the work to
 * AddAttachment, which finds the message by _msgId, creates the records through the static
 * overload and then runs ApplyFilterTask with the filter conditions copied at construction. The
 * static overload can also be called by other code that already holds a write transaction.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Utility;
using Realms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace BelriVo.Core.Data {
    class AddAttachmentTask {

        long _msgId { get; }
        IList<AttachmentData> _attachments { get; }
        IEnumerable<long> _searchTargetFolderIds { get; }
        IEnumerable<String> _registerdAddresses { get; }
        IEnumerable<String> _fromAddresses { get; }

        /// <summary>
        /// Copies the attachment list and each filter-condition sequence, so changes the caller
        /// makes afterwards do not alter what this task writes.
        /// </summary>
        internal AddAttachmentTask(long msgId, IList<AttachmentData> attachments, FilterConditionContainer filterConditionContainer) {
            this._msgId = msgId;
            this._attachments = new List<AttachmentData>(attachments);
            this._searchTargetFolderIds = new List<long>(filterConditionContainer.SearchTargetFolderIds);
            this._registerdAddresses = new List<string>(filterConditionContainer.RegisterdAddresses);
            this._fromAddresses = new List<string>(filterConditionContainer.FromAddresses);
        }

        internal Task<IList<AttachmentData>> ExecuteAsync() {
            return Task.Run(() => {
                return this.AddAttachment();
            });
        }

        IList<AttachmentData> AddAttachment() {
            var loadedAttachments = new List<AttachmentData>();
            using (var realm = new BelriVo.Core.Data.Models.DefaultRealmFactory().GetInstance()) {
                using (var trans = realm.BeginWrite()) {

                    // When no message has _msgId, nothing is written, the empty transaction is
                    // still committed and an empty list is returned.
                    var message = realm.Find<MessageObject>(this._msgId);
                    if (message != null) {
                        loadedAttachments.AddRange(AddAttachment(message, this._attachments));

                        var applyFilterTask = new ApplyFilterTask(this._searchTargetFolderIds, new long[] { this._msgId }, this._registerdAddresses, this._fromAddresses);
                        applyFilterTask.Execute(realm);
                    }

                    trans.Commit();
                }
            }

            return loadedAttachments;
        }

        /// <summary>
        /// Must run inside a write transaction on the realm that owns message, because it adds
        /// managed objects to message.Attachment. Each attachment gets a newly generated Url that
        /// replaces any Url it came with. The returned data is built from the new objects, so
        /// callers receive the generated Urls.
        /// </summary>
        internal static IList<AttachmentData> AddAttachment(MessageObject message, IEnumerable<AttachmentData> attachments) {
            var loadedAttachments = new List<AttachmentData>();
            foreach (var attachment in attachments.Select(a => new AttachmentObject(a))) {
                attachment.Url = DatabaseManager.GenerateAttachmentId();
                message.Attachment.Add(attachment);
                loadedAttachments.Add(attachment.ToAttachmentData());
            }

            return loadedAttachments;
        }
    }
}
