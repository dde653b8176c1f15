/*
 * Wraps a message for detail display, keeping the raw data string alongside the base message
 * fields. The constructor passes everything except rawData to the base, then converts each
 * attachment with ToAttachmentData into an AttachmentList.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.CustomViews;
using System.Collections.Generic;

namespace BelriVo.Core.UI.Models
{
    public class DetailMessageSource : MessageSource
    {
        internal string RawData { get; }
        internal AttachmentList RawAttachments { get; }

        public DetailMessageSource(
            string baseUrl,
            string data,
            string rawData,
            string contentType,
            string encoding,
            IEnumerable<IAttachment> attachments) : base(baseUrl, data, contentType, encoding, attachments)
        {
            RawData = rawData;

            // Converted records are added in the order the attachments sequence enumerates them.
            List<AttachmentData> all = new List<AttachmentData>();
            foreach (var attachment in attachments)
            {
                all.Add(attachment.ToAttachmentData());
            }
            RawAttachments = new AttachmentList(all);
        }
    }
}
