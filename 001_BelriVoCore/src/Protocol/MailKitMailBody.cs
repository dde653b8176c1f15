/*
 * Property bag implementing IBelriVoMailBody. It holds the content type, body text, size, raw
 * bytes and the received and broken flags, with no logic or validation.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Protocol
{
    public class MailKitMailBody : IBelriVoMailBody
    {
        public ContentType ContentType { get; set; }
        public string BodyData { get; set; }
        public int BodySize { get; set; }
        public bool IsBodyBroken { get; set; }
        public bool IsBodyBrokenTail { get; set; }
        public bool IsBodyReceived { get; set; }
        public byte[] BodyOriginalData { get; set; }
    }
}
