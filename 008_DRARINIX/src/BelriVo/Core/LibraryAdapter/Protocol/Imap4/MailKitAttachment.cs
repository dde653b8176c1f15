using BelriVo.Core.Protocol;
using MailKit;
using MimeKit;
using System.IO;
using System.Threading;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKitの添付ファイル (BODYSTRUCTUREの1パート).
    /// </summary>
    public class MailKitAttachment : IBelriVoAttachment
    {
        private readonly UniqueId _uid;
        private readonly BodyPartBasic _part;

        public uint Octets => _part.Octets;
        public string FileName => _part.FileName;
        public string ContentDisposition => _part.ContentDisposition?.Disposition;
        public string ContentId => _part.ContentId;
        public string ContentTransferEncoding => _part.ContentTransferEncoding;
        public string MimeType => _part.ContentType?.MimeType;

        public MailKitAttachment(UniqueId uid, BodyPartBasic part)
        {
            _uid = uid;
            _part = part;
        }

        /// <summary>
        /// 添付ファイルをサーバから取得し、デコードしてoutputへ書き込む.
        /// </summary>
        public void Download(IBelriVoMailFolder folder, Stream output, CancellationToken cancellationToken = default(CancellationToken))
        {
            var entity = ((IMailFolder)folder.Native).GetBodyPart(_uid, _part, cancellationToken);
            if (entity is MimePart part && part.Content != null)
            {
                part.Content.DecodeTo(output, cancellationToken);
            }
        }
    }
}
