/*
 * Provides MIME helpers for attachments and outgoing mail. The constructor adds extension-to-type
 * mappings to MimeKit's process-wide MimeTypes table. The class picks a MIME type for an
 * attachment's file name, and it builds a MimeKit message from the app's IMessage for the SMTP
 * client. The mappings exist only once an instance has been constructed, so lookups made earlier
 * do not see them. StringUtil normalizes text to Unicode form C.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;

using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using MimeKit;

namespace BelriVo.Core.LibraryAdapter.Utility
{
    /// <summary>
    /// MIME utilities.
    /// </summary>
    [SecuritySafeCritical]
    public class MimeUtils : IMimeUtils
    {
        /// <summary>
        /// MimeKit also returns this value for an extension it does not know. inferMimeType
        /// compares against it to detect that case.
        /// </summary>
        private const String DefaultAttachmentMimeType = "application/octet-stream";
        private const String TextPlainMimeType = "text/plain";

        public MimeUtils()
        {
            // These registrations go into MimeKit's static table, so they affect every later
            // GetMimeType call in the process, including the ones below.
            MimeTypes.Register("x-world/x-3dmf", ".3dmf");
            MimeTypes.Register("x-world/x-3dmf", ".3dm");
            MimeTypes.Register("drawing/x-dwf (old)", ".dwf");
            MimeTypes.Register("x-world/x-vrml", ".flr");
            MimeTypes.Register("audio/make", ".funk");
            MimeTypes.Register("x-conference/x-cooltalk", ".ice");
            MimeTypes.Register("i-world/i-vrml", ".ivr");
            MimeTypes.Register("audio/make", ".my");
            MimeTypes.Register("chemical/x-pdb", ".pdb");
            MimeTypes.Register("audio/make", ".pfunk");
            MimeTypes.Register("paleovu/x-pv", ".pvu");
            MimeTypes.Register("x-world/x-3dmf", ".qd3d");
            MimeTypes.Register("x-world/x-3dmf", ".qd3");
            MimeTypes.Register("x-world/x-vrt", ".vrt");
            MimeTypes.Register("x-world/x-vrml", ".xaf");
            MimeTypes.Register("xgl/drawing", ".xgz");
            MimeTypes.Register("xgl/movie", ".xmz");
            MimeTypes.Register("x-world/x-vrml", ".xof");
            MimeTypes.Register("chemical/x-pdb", ".xyz");
        }

        /// <summary>
        /// Returns MIME type by extension.
        /// </summary>
        /// <param name="fileName">File name for attchment.</param>
        /// <returns>MimeType</returns>
        public string GetMimeTypeByExtension(string fileName)
        {
            String mimeType = null;

            try
            {
                // A null fileName raises ArgumentNullException, which derives from
                // ArgumentException, so null also yields the default type.
                mimeType = MimeTypes.GetMimeType(fileName);
            }
            catch (ArgumentException)
            {
                mimeType = MimeUtils.DefaultAttachmentMimeType;
            }

            return mimeType;
        }

        /// <inheritdoc />
        public String inferMimeType(String fileName, String mimeType)
        {
            // 拡張子から、MIME type を検出する
            String inferedMimeType = null;

            String extension;
            // If fileName is null, the comparison null != -1 is true, so a null name and a name
            // with invalid path characters both give a null extension. Path.GetExtension is only
            // called on other names.
            if (fileName?.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                extension = null;
            }
            else
            {
                // For example, "report.PDF" gives "PDF", and a name with no dot gives an empty
                // string.
                extension = Path.GetExtension(fileName)?.TrimStart('.');
            }

            var isTextPalin = String.Equals(mimeType, MimeUtils.TextPlainMimeType, StringComparison.OrdinalIgnoreCase);

            // An .eml extension overrides any supplied mimeType, even a specific one.
            if (String.Equals(extension, "eml", StringComparison.OrdinalIgnoreCase))
            {
                // *.eml だと message/rfc822 になるはず
                inferedMimeType = "message/rfc822";
            }
            else if (isTextPalin || String.Equals(mimeType, MimeUtils.DefaultAttachmentMimeType, StringComparison.OrdinalIgnoreCase)
                || String.IsNullOrEmpty(mimeType))
            {
                // Only a supplied type that is text/plain, octet-stream, null or empty is replaced
                // using the extension; any other supplied type is kept as is.
                if (!String.IsNullOrEmpty(extension))
                {
                    // A result of octet-stream means MimeKit does not know the extension.
                    inferedMimeType = MimeTypes.GetMimeType(fileName);

                    if (inferedMimeType == MimeUtils.DefaultAttachmentMimeType)
                    {
                        // 署名文書 (sdocx) は sdoc として扱う
                        if (String.Equals(extension, "sdocx", StringComparison.OrdinalIgnoreCase))
                        {
                            extension = "sdoc";
                        }
                        // For an unknown extension, a text/plain input keeps text/plain, and other
                        // inputs get "application/" plus the extension. For example, "x.sdocx"
                        // with a null type, if sdocx is unknown to MimeKit, gives
                        // "application/sdoc".
                        inferedMimeType = isTextPalin ? mimeType : "application/" + extension;
                    }
                }
            }
            else
            {
                inferedMimeType = mimeType;
            }

            // This is reached when the extension is empty or null. For example, a null file name
            // with a null type gives octet-stream, and one with text/plain keeps text/plain.
            if (String.IsNullOrEmpty(inferedMimeType))
            {
                inferedMimeType = isTextPalin ? MimeUtils.TextPlainMimeType : MimeUtils.DefaultAttachmentMimeType;
            }

            return inferedMimeType;
        }

        /// <summary>
        /// Copies the headers, addresses, body and attachments of an IMessage into a new
        /// MimeMessage. The async getters are called through TaskUtil.GetResult, whose results are
        /// used directly, so the conversion completes before returning.
        /// </summary>
        internal static MimeKit.MimeMessage ConvertMimeMessageFromBelriVoValue(IMessage message)
        {
            var result = new MimeKit.MimeMessage();
            // Message-Id and In-Reply-To are copied only when non-empty; otherwise they are left
            // unset on the new message.
            if (!String.IsNullOrEmpty(message.HeaderMessageId ?? ""))
            {
                result.MessageId = message.HeaderMessageId;
            }

            if (!String.IsNullOrEmpty(message.HeaderInReplyTo ?? ""))
            {
                result.InReplyTo = message.HeaderInReplyTo;
            }

            if (message.HeaderReferences != null)
            {
                // References are separated by spaces, and empty pieces are dropped. For example,
                // two ids separated by two spaces give two entries, not three.
                var references = message.HeaderReferences.Split(' ').Where(arg => !String.IsNullOrEmpty(arg));
                result.References.AddRange(references);
            }

            result.Subject = message.Subject ?? "";

            // From must be non-null, because its DisplayName and Address are read without a check.
            result.From.Add(new MailboxAddress(message.From.DisplayName, message.From.Address));
            for (var i = 0; i < message.To.Count(); i++)
            {
                result.To.Add(new MailboxAddress(message.To[i].DisplayName, message.To[i].Address));
            }
            for (var i = 0; i < message.Cc.Count(); i++)
            {
                result.Cc.Add(new MailboxAddress(message.Cc[i].DisplayName, message.Cc[i].Address));
            }
            for (var i = 0; i < message.Bcc.Count(); i++)
            {
                result.Bcc.Add(new MailboxAddress(message.Bcc[i].DisplayName, message.Bcc[i].Address));
            }

            var bodyBuilder = new BodyBuilder();
            // A plain-text message fills only TextBody. An HTML message fills HtmlBody and adds
            // its inner text as a plain-text alternative. Any other content type leaves the body
            // without text.
            if (message.ContentType == BelriVo.Core.DataStore.ContentType.TEXT_PLAIN)
            {
                bodyBuilder.TextBody = TaskUtil.GetResult(() => message.GetBodyDataAsync());
            }
            else if (message.ContentType == BelriVo.Core.DataStore.ContentType.TEXT_HTML)
            {
                bodyBuilder.HtmlBody = TaskUtil.GetResult(() => message.GetBodyDataAsync());
                bodyBuilder.TextBody = TaskUtil.GetResult(() => message.GetHtmlInnerTextAsync());
            }

            for (var i = 0; i < message.Attachment.Count(); i++)
            {
                var readable = TaskUtil.GetResult(() => message.Attachment[i].GetReadableStreamAsync());
                // ContentType.Parse reads the stored MimeType of each attachment and throws if
                // that value is malformed.
                var attachment = bodyBuilder.Attachments.Add(message.Attachment[i].FileName, readable, MimeKit.ContentType.Parse(message.Attachment[i].MimeType));
                // The disposition is replaced by one built from the attachment kind. FileName and
                // Size are set afterwards because the new disposition starts without them. Size
                // reads readable.Length.
                attachment.ContentDisposition = new ContentDisposition(ConvertContentDispositionFromCosomoSiaValue(message.Attachment[i].Type));
                attachment.ContentDisposition.FileName = message.Attachment[i].FileName;
                attachment.ContentDisposition.Size = readable.Length;

                Parameter parameter;
                // The filename and name parameters are set to the RFC 2047 encoding method, so
                // non-ASCII file names are written as encoded words.
                if (attachment.ContentDisposition.Parameters.TryGetValue("filename", out parameter))
                {
                    parameter.EncodingMethod = ParameterEncodingMethod.Rfc2047;
                }

                if (attachment.ContentType.Parameters.TryGetValue("name", out parameter))
                {
                    parameter.EncodingMethod = ParameterEncodingMethod.Rfc2047;
                }
            }

            result.Body = bodyBuilder.ToMessageBody();

            return result;
        }

        internal static String ConvertContentDispositionFromCosomoSiaValue(AttachmentType attachmentType)
        {
            // NORMAL becomes "attachment" and INLINE becomes "inline". Any other value throws,
            // which aborts the whole conversion and so the send.
            switch (attachmentType)
            {
                case AttachmentType.NORMAL:
                    return "attachment";
                case AttachmentType.INLINE:
                    return "inline";
                default:
                    throw new ArgumentException();
            }
        }
    }

    /// <summary>
    /// String utilities.
    /// </summary>
    public class StringUtil : AbstractStringUtil
    {
        /// <inheritdoc />
        public override String NormalizeAsFormC(String text)
        {
            // Null passes through unchanged. Form C composes characters, for example "e" followed
            // by a combining acute accent becomes "é".
            if (text == null)
            {
                return null;
            }

            return text.Normalize(System.Text.NormalizationForm.FormC);
        }
    }
}
