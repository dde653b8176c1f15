/*
 * Mail engine contract in which most calls take an MImap handle and return an int status. The
 * calls cover receiving, sending, attachments, junk reports and VMessage encoding and decoding.
 */
using BelriVo.Core.Protocol;
using System;
using BelriVo.Core.DataStore;

namespace BelriVo.Core
{
    public interface IMailerCore
    {
        int ReceiveMessage(MImap mimap, string userId, string serverAddress);

        int ReceiveBody(MImap mimap, string userId, string serverAddress, long msgId);

        int SendMessage(MImap mimap, string userId, string serverAddress, string fromAddress, string fromName, string replytoAddress, long msgId);

        int ReceiveAttachment(MImap mimap, string userId, string serverAddress, IMessage message, int attachmentIndex);

        int ReportJunkMsgs(MImap mimap, string userId, string serverAddress, long[] msgId, string mailAddr);

        bool RegisterSignalUid(long uid, Action<long, bool> onStoredAction);

        int VMessageEncode(MImap mimap, long msgId);

        /// <summary>
        /// Reads the buffer and returns a box type, the kind of value VMessageDecode_Edited accepts
        /// as boxType.
        /// </summary>
        VMessageBoxTypeResult VMessageBoxType(MImap mimap, ByteBuffer buffer, IntPtr next_position);

        int VMessageDecode(MImap mimap, ByteBuffer buffer, IAccount account, IFolder folder, VMessageResult result);

        int VMessageDecode_Edited(MImap mimap, ByteBuffer buffer, IAccount account, IFolder folder, VMessageResult result, VMessageBoxTypeResult boxType);
    }

    /// <summary>
    /// Values are fixed at 0 through 5, so SMS is 5 even though it is declared after GenericError.
    /// </summary>
    public enum VMessageBoxTypeResult
    {
        SentBox = 0,
        OutBox = 1,
        Inbox = 2,
        NotFound = 3,
        GenericError = 4,
        SMS = 5,
    }
}
