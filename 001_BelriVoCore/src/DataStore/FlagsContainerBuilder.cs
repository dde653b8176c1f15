namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Fluent builder for a flags update; a flag left unset stays null and is not changed.
    /// </summary>
    public class FlagsContainerBuilder
    {
        BelriVo.Core.Data.FlagsContainer FlagsContainer { get; }

        public FlagsContainerBuilder(int accountId, long messageId, long folderId)
        {
            FlagsContainer = new BelriVo.Core.Data.FlagsContainer(accountId, messageId, folderId);
        }

        public FlagsContainerBuilder(int accountId, IMessage message)
            : this(accountId, message.MessageId, message.FolderId)
        {
        }

        public FlagsContainerBuilder Flag(bool flag)
        {
            FlagsContainer.Flag = flag;
            return this;
        }

        public FlagsContainerBuilder Read(bool read)
        {
            FlagsContainer.Read = read;
            return this;
        }

        public FlagsContainerBuilder Status(MessageStatus status)
        {
            FlagsContainer.Status = MessageStatusUtil.FromMessageStatus(status);
            return this;
        }

        public IFlagsContainer Build()
        {
            return new LocalFlagsContainer(FlagsContainer);
        }
    }
}
