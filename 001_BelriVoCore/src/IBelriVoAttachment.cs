/*
 * Metadata for one attachment: size in octets as a uint, file name, disposition, content id,
 * transfer encoding and MIME type. Download writes the attachment from a mail folder into the
 * output stream and can be cancelled.
 */
using System.IO;
using System.Threading;

using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;

namespace BelriVo.Core {
	public interface IBelriVoAttachment
	{
		uint Octets { get; }
		string FileName { get; }
		string ContentDisposition { get; }
		string ContentId { get; }
		string ContentTransferEncoding { get; }
		string MimeType { get; }

		//ここの定義は、MailKit.MimeKit.MimePartに準拠
		void Download(IBelriVoMailFolder folder, Stream output, CancellationToken cancellationToken = default(CancellationToken));
	}
}
