namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Checks on a message's parts against its body text.
    /// </summary>
    public static class MessageParser
    {
        /// <summary>
        /// An inline attachment is unused when the body never names its Content-ID ("cid:...").
        /// Attachments of any other type are never unused inline ones.
        /// </summary>
        public static bool IsUnusedInlineAttachment(IAttachment attachment, string body)
        {
            if (attachment.Type != AttachmentType.INLINE)
            {
                return false;
            }
            var contentId = attachment.ContentId?.Trim('<', '>');
            return string.IsNullOrEmpty(contentId) || body == null
                   || body.IndexOf("cid:" + contentId, System.StringComparison.OrdinalIgnoreCase) < 0;
        }
    }
}
