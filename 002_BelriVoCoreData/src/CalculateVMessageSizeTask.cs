/*
 * Estimates the stored size of the messages in given folders by adding a fixed base, header field
 * lengths, body size and attachment sizes for each message. Execute opens a fresh realm per folder
 * and sums CalcMessageSize over its messages; the static helpers also work on single messages.
 * Text lengths are doubled and passed through ConvertSize, which scales by 4/3 with integer
 * division. Attachment sizes are scaled the same way with rounding up, plus extra bytes per block
 * of output.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class CalculateVMessageSizeTask
    {
        private const int ATTACHMENT_HEADER_LENGTH = 200;
        private const int  VMSG_CONST_LENGTH= (450);
        /// <summary>
        /// A ratio of 1 leaves the total unchanged in CalcMessageSize.
        /// </summary>
        private const double COMPRESSION_RATIO = 1;
        private IList<long> _folderIds { get; }
        internal CalculateVMessageSizeTask(IList<long> folderIds)
        {
            _folderIds = new List<long>(folderIds);
        }

        internal double Execute()
        {
            double result = 0;
            // A folder id with no stored folder adds nothing to the total.
            foreach(var folderId in _folderIds)
            {
                using(var realm = new DefaultRealmFactory().GetInstance())
                {
                    var folder = realm.Find<FolderObject>(folderId);
                    if (folder != null)
                    {
                        result += folder.Messages.Sum(arg => CalcMessageSize(arg));
                    }
                }
            }
            return result;
        }

        internal static double CalcMessageSize(MessageObject message)
        {
            double size = CalcHeaderSize(message);
            // Body bytes count only once the body has been received; the header and attachments
            // always count.
            if (message.IsBodyReceived)
            {
                size += CalcBodySize(message);
            }
            foreach(var attachment in message.Attachment)
            {
                size += CalcAttachmentSize(attachment);
            }
            size *= COMPRESSION_RATIO;
            return size;
        }

        internal static double CalcBodySize(MessageObject message)
        {
            double bodyLength = message.BodySize;
            // Content type 1 is weighted by 1.6, so a 1000-byte body counts as 1600.
            if (1 == message.ContentType)
            {
                bodyLength *= 1.6;
            }
            return bodyLength;
        }

        internal static int CalcHeaderSize(MessageObject message)
        {
            int w = 0;
            
            if (message.Subject != null)
            {
                w += CalcHeaderSubject(message.Subject);
            }
            if (message.From != null)
            {
                w += CalcHeaderSingleAddress(message.From, 8);
            }
            // To and Cc are not null-checked, so both must be non-null; an empty list still adds
            // 3.
            w += CalcHeaderMultiAddress(message.To);
            w += CalcHeaderMultiAddress(message.Cc);
            if (message.Bcc != null)
            {
                w += CalcHeaderBcc(message.Bcc);
            }
            if (message.ReplyTo != null)
            {
                w += CalcHeaderSingleAddress(message.ReplyTo, 12);
            }
            // Example: a 5-character subject gives ConvertSize(10)=12 plus 11 = 23. With no From,
            // Bcc or ReplyTo, and empty To and Cc adding 3 each, the total is 450+23+6=479.
            return VMSG_CONST_LENGTH + w;
        }

        internal static int CalcHeaderSubject(string subject)
        {
            return ConvertSize(subject.Length * 2) + 11;
        }

        internal static int CalcHeaderSingleAddress(AddressObject adress, int autoAddstringLength)
        {
            return CalcSingleAddressSize(adress) + autoAddstringLength;
        }

        internal static int CalcHeaderMultiAddress(IList<AddressObject> list)
        {
            var t = 0;
            foreach(var a in list)
            {
                t += CalcMultiAddressSize(a);
                // Each address adds 2 on top of its own size, and the list adds a final 3.
                t += 2;
            }
            t += 3;
            return t;
        }

        internal static int CalcHeaderBcc(IList<AddressObject> list)
        {
            var w = 0;
            w += 5;
            foreach(var a in list)
            {
                // Bcc counts only the raw address length plus 2 and ignores display names; each
                // Address must be non-null.
                w += a.Address.Length + 2;
            }
            return w;
        }

        internal static int CalcMultiAddressSize(AddressObject address)
        {
            int w = 0;
            if (address.Address != null)
            {
                w += address.Address.Length + 1;
            }
            if (address.DisplayName != null)
            {
                w += ConvertSize(address.DisplayName.Length * 2);
                w += 4;
            }
            return w;
        }


        internal static int CalcSingleAddressSize(AddressObject address)
        {
            int w = 0;
            if (address.Address != null)
            {
                w += address.Address.Length;
            }
            if (address.DisplayName != null)
            {
                w += ConvertSize(address.DisplayName.Length * 2);
                w += 3;
            }
            return w;
        }

        internal static int CalcAttachmentSize(AttachmentObject attachment)
        {
            // Rounds the size up to whole 3-byte groups and counts 4 for each: 1000 gives
            // 1002/3=334, times 4 = 1336.
            int A = attachment.Size + 2;
            A /= 3;
            A *= 4;
            // Adds 2 for each block of 76 begun plus one more: 1336/76=17, so (17+1)*2=36, giving
            // 1372. A 5-character file name then adds 10 and the fixed header adds 200, giving
            // 1582.
            int i = ((A / 76) + 1) * 2;
            A += i;
            string e = attachment.FileName;
            if (e != null)
            {
                A += e.Length * 2;
            }
            A += ATTACHMENT_HEADER_LENGTH;
            return A;
        }

        internal static int ConvertSize(int size)
        {
            // Integer division truncates first, so 10 gives 3*4=12 and any size under 3 gives 0.
            size /= 3;
            size *= 4;
            return size;
        }
    }
}
