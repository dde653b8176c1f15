/*
 * Classifies composer modes: the individual and all-recipient replies, each with or without
 * quoting, count as replies, and only Forward counts as forwarding.
 */
namespace BelriVo.Core.UI.Models
{
    public static class MailComposerTypeExtension
    {
        public static bool IsReply(this MailComposerType type) =>
            type == MailComposerType.IndividualReply || type == MailComposerType.IndividualReplyWithoutQuote ||
            type == MailComposerType.AllReply || type == MailComposerType.AllReplyWithoutQuote;

        public static bool IsForward(this MailComposerType type) =>
            type == MailComposerType.Forward;
    }
}
