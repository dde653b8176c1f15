/*
 * Adapts the app's message data and attachment metadata to MimeKit. Constructing an instance
 * registers extra extension-to-type mappings in MimeKit's static MimeTypes table, which
 * GetMimeTypeByExtension and inferMimeType then consult. inferMimeType repairs a generic or
 * missing attachment type using the file extension. ConvertMimeMessageFromBelriVoValue builds a
 * MimeMessage from an IMessage by copying headers, addresses, body and attachments, and it relies
 * on ConvertContentDispositionFromCosomoSiaValue for each attachment's disposition.
 */
using System;
using System.IO;
using System.Linq;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Logging;
using MimeKit;
using MimeKit.Text;
using System.Security;

namespace BelriVo.Core.LibraryAdapter.Utility
{
    [SecuritySafeCritical]
    public class MimeUtils :IMimeUtils
    {
        /// <summary>
        /// This is the fallback type for attachments; inferMimeType also compares MimeKit lookups
        /// against it to detect an extension MimeKit does not know.
        /// </summary>
        private const string DefaultAttachmentMimeType = "application/octet-stream";
        private const string TextPlainMimeType = "text/plain";

        public MimeUtils()
        {
            // MimeTypes is static, so these registrations apply to every lookup in the process,
            // not only to this instance.
            RegisterAdditionalMimeTypes();
        }

        public string GetMimeTypeByExtension(string fileName)
        {
            string mimeType = null;

            try
            {
                mimeType = MimeTypes.GetMimeType(fileName);
            }
            catch(ArgumentException e)
            {
                // Any ArgumentException from the lookup, including ArgumentNullException, yields
                // the generic attachment type instead of propagating.
                mimeType = DefaultAttachmentMimeType;
            }

            return mimeType;
        }

        /// <summary>
        /// ファイル名、MIMEタイプから"application/"or"message/"が付加された形式のMIMEタイプを
        /// 推定して返却する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="mimeType">未変換のMIMEタイプ(推論に失敗した場合はデフォルトでは返却されない)</param>
        /// <returns>application/xxx, message/xxxの形式のMIMEタイプ</returns>
        public string inferMimeType(string fileName, string mimeType)
        {
            string result = null;
            // The extension is null when fileName is null (null == -1 is false) or contains
            // characters invalid in paths. Otherwise it is the suffix without its dot; for
            // example, "Report.PDF" gives "PDF".
            var extension =
                fileName?.IndexOfAny(Path.GetInvalidPathChars()) == -1 ?
                Path.GetExtension(fileName)?.TrimStart('.') : null;
            // text/plain counts as generic too, so a declared text/plain attachment still gets a
            // specific type when MimeKit knows its extension.
            var isTextPlain = string.Equals(mimeType, TextPlainMimeType, StringComparison.OrdinalIgnoreCase);
            var isOctetStream =
                isTextPlain ||
                string.Equals(mimeType, DefaultAttachmentMimeType, StringComparison.OrdinalIgnoreCase);

            // A .eml file always becomes message/rfc822, whatever type was declared.
            if (string.Equals(extension, "eml", StringComparison.OrdinalIgnoreCase)) {
                result = "message/rfc822";
            }
            else if (isOctetStream || string.IsNullOrEmpty(mimeType)) {
                if (!string.IsNullOrEmpty(extension)) {
                    // Mimekitにリストがあるなら取得する
                    result = MimeTypes.GetMimeType(fileName);
                    // MimeKit returned the generic type, so the extension is not in its table; the
                    // type is built from the extension instead.
                    if (result == DefaultAttachmentMimeType)
                    {
                        // pdf -> application/pdf  or docx -> aplication/docx
                        // ただしplain/text、またはsdocx -> sdoc
                        if (string.Equals(extension, "sdocx", StringComparison.OrdinalIgnoreCase))
                        {
                            extension = "sdoc";
                        }
                        // For example, "data.foo" declared as octet-stream gives
                        // "application/foo", "a.sdocx" gives "application/sdoc", and "notes.foo"
                        // declared as text/plain keeps the declared string as passed.
                        result = isTextPlain ? mimeType : $"application/{extension}";
                    }
                }
            }
            else {
                // A specific declared type such as image/png is kept unchanged, even if the
                // extension suggests something else.
                result = mimeType;
            }
            // This is reached when a generic or empty declared type has no usable extension. For
            // example, "README" with a null type gives application/octet-stream, and with
            // text/plain it stays text/plain.
            if (string.IsNullOrEmpty(result))
            {
                result = isTextPlain ? TextPlainMimeType : DefaultAttachmentMimeType;
            }
            return result;
        }

        internal static MimeMessage ConvertMimeMessageFromBelriVoValue(IMessage message)
        {
            MimeMessage mimeMessage = new MimeMessage();

            // Null and empty header values are skipped rather than assigned.
            if (!string.IsNullOrEmpty(message.HeaderMessageId ?? "")) { mimeMessage.MessageId = message.HeaderMessageId; }
            if (!string.IsNullOrEmpty(message.HeaderInReplyTo ?? "")) { mimeMessage.InReplyTo = message.HeaderInReplyTo; }
            if (message.HeaderReferences != null)
            {
                // References are separated by spaces, and empty tokens from repeated spaces are
                // dropped; for example, "<a>  <b>" adds two ids.
                var references = message.HeaderReferences.Split(' ').Where(arg => !string.IsNullOrEmpty(arg));
                mimeMessage.References.AddRange(references);
            }

            mimeMessage.Subject = message.Subject ?? "";
            // message.From must be non-null; its display name and address become the single From
            // mailbox.
            mimeMessage.From.Add(new MailboxAddress(message.From.DisplayName, message.From.Address));

            // Each To, Cc and Bcc entry becomes one MailboxAddress, in list order.
            for (int i = 0; i < message.To.Count(); i++) { mimeMessage.To.Add(new MailboxAddress(message.To[i].DisplayName, message.To[i].Address)); }
            for (int i = 0; i < message.Cc.Count(); i++) { mimeMessage.Cc.Add(new MailboxAddress(message.Cc[i].DisplayName, message.Cc[i].Address)); }
            for (int i = 0; i < message.Bcc.Count(); i++) { mimeMessage.Bcc.Add(new MailboxAddress(message.Bcc[i].DisplayName, message.Bcc[i].Address)); }

            var builder = new BodyBuilder();

            // Plain gives a text-only body, Html sets the HTML body plus a plain-text part from
            // its inner text, and any other ContentType leaves both bodies unset.
            if (message.ContentType == BelriVo.Core.DataStore.ContentType.Plain)
            {
                builder.TextBody = TaskUtil.GetResult(() => message.GetBodyDataAsync());
            }
            else if (message.ContentType == BelriVo.Core.DataStore.ContentType.Html)
            {
                builder.HtmlBody = TaskUtil.GetResult(() => message.GetBodyDataAsync());
                builder.TextBody = TaskUtil.GetResult(() => message.GetHtmlInnerTextAsync());
            }

            for (int i = 0; i < message.Attachment.Count(); i++)
            {
                // Because this method returns a plain MimeMessage, each attachment stream is
                // obtained through TaskUtil.GetResult; its Length is read below for the Size
                // parameter.
                var stream = TaskUtil.GetResult(() => message.Attachment[i].GetReadableStreamAsync());
                var item = builder.Attachments.Add(message.Attachment[i].FileName, stream, MimeKit.ContentType.Parse(message.Attachment[i].MimeType));

                // The disposition comes from the attachment's AttachmentType; an unmapped value
                // throws ArgumentException out of this whole method.
                item.ContentDisposition = new ContentDisposition(
                    ConvertContentDispositionFromCosomoSiaValue(message.Attachment[i].Type));

                item.ContentDisposition.FileName = message.Attachment[i].FileName;
                item.ContentDisposition.Size = stream.Length;

                // The filename and name parameters are switched to RFC 2047 encoded-word form for
                // non-ASCII file names.
                if(item.ContentDisposition.Parameters.TryGetValue("filename", out var fileNameParam))
                    fileNameParam.EncodingMethod = ParameterEncodingMethod.Rfc2047;

                if(item.ContentType.Parameters.TryGetValue("name", out var nameParam))
                    nameParam.EncodingMethod = ParameterEncodingMethod.Rfc2047;
            }

            // This is built only after every attachment is added, because ToMessageBody assembles
            // the body from the builder's contents at the moment of the call.
            mimeMessage.Body = builder.ToMessageBody();

            return mimeMessage;
        }

        internal static string ConvertContentDispositionFromCosomoSiaValue(AttachmentType attachmentType)
        {
            switch (attachmentType)
            {
                case AttachmentType.Attachment:
                    return "attachment";

                case AttachmentType.Inline:
                    return  "inline";

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// 追加のMIMEタイプを登録する
        /// </summary>
        private void RegisterAdditionalMimeTypes()
        {
            // 3d things 
            MimeTypes.Register("x-world/x-3dmf", ".3dmf");
            // Extensions are registered with their leading dot; .3dmf, .3dm, .qd3d and .qd3 all
            // map to x-world/x-3dmf.
            MimeTypes.Register("x-world/x-3dmf", ".3dm");

            // cad things
            MimeTypes.Register("drawing/x-dwf (old)", ".dwf");

            MimeTypes.Register("x-world/x-vrml", ".flr");

            // sound things
            MimeTypes.Register("audio/make", ".funk");

            // conference things
            MimeTypes.Register("x-conference/x-cooltalk", ".ice");

            MimeTypes.Register("i-world/i-vrml", ".ivr");

            // sound things
            MimeTypes.Register("audio/make", ".my");

            MimeTypes.Register("chemical/x-pdb", ".pdb");

            // more sound things
            MimeTypes.Register("audio/make", ".pfunk");

            MimeTypes.Register("paleovu/x-pv", ".pvu");

            // additional 3d things
            MimeTypes.Register("x-world/x-3dmf", ".qd3d");
            MimeTypes.Register("x-world/x-3dmf", ".qd3");
            MimeTypes.Register("x-world/x-vrt", ".vrt");
            MimeTypes.Register("x-world/x-vrml", ".xaf");

            // more graphics
            MimeTypes.Register("xgl/drawing", ".xgz");
            MimeTypes.Register("xgl/movie", ".xmz");
            MimeTypes.Register("x-world/x-vrml", ".xof");

            MimeTypes.Register("chemical/x-pdb", ".xyz");
        }
    }
}
