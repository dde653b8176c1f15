using System.Linq;
using Realms;

namespace BelriVo.Core.Data
{
    /// <summary>
    /// One attachment of a message, keyed by its generated Url.
    /// </summary>
    [Preserve(AllMembers = true)]
    class AttachmentObject : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        internal string Url { get; set; }

        [Preserve]
        internal int Size { get; set; }

        [Preserve]
        internal int SourceSize { get; set; }

        [Preserve]
        internal string FileName { get; set; }

        [Preserve]
        internal int Type { get; set; }

        [Preserve]
        internal string ContentId { get; set; }

        [Preserve]
        internal int Encoding { get; set; }

        [Preserve]
        internal bool IsSizeOver { get; set; }

        [Preserve]
        internal bool IsReceived { get; set; }

        [Preserve]
        internal string MimeType { get; set; }

        [Preserve]
        internal int StorageType { get; set; }

        [Preserve]
        internal byte[] Location { get; set; }

        /// <summary>
        /// The messages whose Attachment list holds this record.
        /// </summary>
        [Preserve]
        [Backlink(nameof(MessageObject.Attachment))]
        public IQueryable<MessageObject> Owners { get; }

        public AttachmentObject() { }

        internal AttachmentObject(AttachmentData data)
        {
            Url = data.Url;
            Size = data.Size;
            SourceSize = data.SourceSize;
            FileName = data.FileName;
            Type = data.Type;
            ContentId = data.ContentId;
            Encoding = data.Encoding;
            IsSizeOver = data.IsSizeOver;
            IsReceived = data.IsReceived;
            MimeType = data.MimeType;
            StorageType = data.StorageType;
            Location = data.Location;
        }

        internal AttachmentData ToAttachmentData()
        {
            return new AttachmentData
            {
                Url = Url,
                Size = Size,
                SourceSize = SourceSize,
                FileName = FileName,
                Type = Type,
                ContentId = ContentId,
                Encoding = Encoding,
                IsSizeOver = IsSizeOver,
                IsReceived = IsReceived,
                MimeType = MimeType,
                StorageType = StorageType,
                Location = Location,
            };
        }
    }
}
