/*
 * Builds stored messages from an MImapMessage for an account and folder. Both Create methods have
 * an Internal variant that returns the IMessageBuilder, and the edited pair also takes the
 * VMessage box type. The receipt, header, body and attachment methods fill a given builder.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;

namespace BelriVo.Core.Protocol
{
    public interface IMImapMessageCreater
    {
        IMessage CreateMessage(MImapMessage src, IAccount account, IFolder folder);

        IMessageBuilder CreateMessageInternal(MImapMessage src, IAccount account, IFolder folder);

        void CreateReceiptMesage(IMessageBuilder builder, long uid, bool isRemote, bool isFreeMail);

        IMessage CreateEditedMessage(MImapMessage src, IAccount account, IFolder folder, VMessageBoxTypeResult vMessageBoxTypeResult);

        IMessageBuilder CreateEditedMessageInternal(MImapMessage src, IAccount account, IFolder folder, VMessageBoxTypeResult vMessageBoxTypeResult);

        void CreateAttachment(IMessageBuilder builder, MImapMessage src);

        void CreateReceiptHeader(IMessageBuilder builder, MImapMessage src);

        void CreateReceiptBody(IMessageBuilder builder, MImapMessage src);
    }
}
