using BelriVo.Core.DataStore;

namespace DRARINIX.Filter
{
    /// <summary>
    /// The message kinds a filter's message kind condition takes, as the ints it stores
    /// (DrarinixFilterDisplayResolver reads them as MessageKind.REVEICE and MessageKind.SENT).
    /// </summary>
    public static class MailMessageKind
    {
        public const int ReceiveMessage = (int)MessageKind.RECEIVED;
        public const int SendMessage = (int)MessageKind.SENT;
        public const int REVEICE = ReceiveMessage;
        public const int SENT = SendMessage;
    }
}
