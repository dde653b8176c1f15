/*
 * Fluent builder that fills one AttachmentData and wraps it as an IAttachment. Each setter writes
 * one field and returns the same builder, so calls can chain in any order, and a field left unset
 * keeps the default it got from the AttachmentData constructor. Type and StorageType convert enum
 * values through their Util classes before storing them. Build passes the builder's single
 * AttachmentData instance every time it is called, so setter calls made after Build still change
 * that same object.
 */
using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    public class AttachmentBuilder
    {
        private AttachmentData Attachment { get; } = new AttachmentData();

        public AttachmentBuilder Size(int value)
        {
            Attachment.Size = value;
            return this;
        }

        public AttachmentBuilder SourceSize(int value)
        {
            Attachment.SourceSize = value;
            return this;
        }

        public AttachmentBuilder FileName(string value)
        {
            Attachment.FileName = value;
            return this;
        }

        public AttachmentBuilder Type(AttachmentType value)
        {
            // The enum is stored in the converted form AttachmentTypeUtil returns, not as the
            // AttachmentType value itself.
            Attachment.Type = AttachmentTypeUtil.FromAttachmentType(value);
            return this;
        }

        public AttachmentBuilder ContentId(string value)
        {
            Attachment.ContentId = value;
            return this;
        }

        public AttachmentBuilder Encoding(int value)
        {
            Attachment.Encoding = value;
            return this;
        }

        public AttachmentBuilder IsSizeOver(bool value)
        {
            Attachment.IsSizeOver = value;
            return this;
        }

        public AttachmentBuilder IsReceived(bool value)
        {
            Attachment.IsReceived = value;
            return this;
        }

        public AttachmentBuilder MimeType(string value)
        {
            Attachment.MimeType = value;
            return this;
        }

        public AttachmentBuilder StorageType(StorageType value)
        {
            Attachment.StorageType = StorageTypeUtil.FromStorageType(value);
            return this;
        }

        /// <summary>
        /// The array reference is stored as given, so the caller's array and the attachment share
        /// the same bytes.
        /// </summary>
        public AttachmentBuilder Location(byte[] location)
        {
            Attachment.Location = location;
            return this;
        }

        public IAttachment Build()
        {
            return new LocalAttachment(Attachment);
        }
    }
}
