/*
 * Connects a native mail engine, loaded from the mailcore library, to managed storage and protocol
 * code. Each public operation hands the engine a table of managed callbacks, and the engine calls
 * back into them to read and write stored mail while the call runs. The table is built once in the
 * constructor from private forwarding methods, and each of those methods goes to the MImap
 * property. Each session-level overload goes through RunSession, which publishes the given MImap
 * in that property, runs the native call synchronously, then disposes the MImap and clears the
 * property, so the callbacks only work while a session is running. The VMessage operations also
 * copy their input bytes into unmanaged memory, let the engine fill a receipt mail object, and
 * turn that object into an IMessage stored in a VMessageResult.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Collections;
using BelriVo.Core;
using BelriVo.Core.Protocol;
using BelriVo.Core.DataStore;

namespace DRARINIX.MImap.Droid
{
    /// <summary>
    /// Implements IMailerCore on top of the native engine. Sessions on one instance must not
    /// overlap. MImap is a single property, so a second RunSession would replace it for both calls,
    /// and whichever call ends first would dispose and clear it while the other call's callbacks
    /// still read it.
    /// </summary>
    public class MailerCore : IMailerCore
    {
        /// <summary>
        /// Each native entry point takes the callback table by ref, so during the call the
        /// marshaller hands the engine a native copy of the struct with each delegate field turned
        /// into a function pointer. The managed overloads return these int results unchanged,
        /// except VMessageBoxType, which maps its result to an enum.
        /// </summary>
        [DllImport("mailcore")]
        private static extern int MailerCore_ReceiveMessage(ref TMailerCoreCallbacks mailerCoreCallbacks, ref Network.TNetworkCallbacks networkCallbacks, ref FileOperation.TFileOperationCallbacks fileOperationCallbacks, string userId, string ipAddr);

        [DllImport("mailcore")]
        private static extern int MailerCore_ReceiveBody(ref TMailerCoreCallbacks mailerCoreCallbacks, ref Network.TNetworkCallbacks networkCallbacks, string userId, string ipAddr, int msgId);

        /// <summary>
        /// Takes both the network table and the file-operation table, as ReceiveMessage and
        /// ReceiveAttachment do. ReceiveBody and ReportJunkMsgs take only the network table, and
        /// the VMessage calls take only the mailer table.
        /// </summary>
        [DllImport("mailcore")]
        private static extern int MailerCore_SendMessage(ref TMailerCoreCallbacks mailerCoreCallbacks, ref Network.TNetworkCallbacks networkCallbacks, ref FileOperation.TFileOperationCallbacks fileOperationCallbacks, string userId, string ipAddr, string fromAddr, string fromName, string replyToAddr, int msgId);

        [DllImport("mailcore")]
        private static extern int MailerCore_ReceiveAttachment(ref TMailerCoreCallbacks mailerCoreCallbacks, ref Network.TNetworkCallbacks networkCallbacks, ref FileOperation.TFileOperationCallbacks fileOperationCallbacks, string userId, string ipAddr, int msgId, int attachmentIndex);

        /// <summary>
        /// msgId here points to a block of 64-bit ids, and size is how many ids the block holds,
        /// not its byte count. ReportJunkMsgs builds both values.
        /// </summary>
        [DllImport("mailcore")]
        private static extern int MailerCore_ReportJunkMsgs(ref TMailerCoreCallbacks mailerCoreCallbacks, ref Network.TNetworkCallbacks networkCallbacks, string userId, string ipAddr, nint msgId, int size, string mailAddress);

        [DllImport("mailcore")]
        private static extern int MailerCore_VMessageEncode(ref TMailerCoreCallbacks mailerCoreCallbacks, int msgId, int charset);

        /// <summary>
        /// buffer and data_size describe the zero-terminated copy made by the managed overload, so
        /// data_size counts the terminator. next_position is forwarded exactly as the caller
        /// supplied it.
        /// </summary>
        [DllImport("mailcore")]
        private static extern int MailerCore_VMessageBoxType(ref TMailerCoreCallbacks in_mailer_core_cb, nint buffer, int data_size, nint next_position);

        /// <summary>
        /// out_decode_data is the receipt mail object obtained from mimap. next_position points to
        /// a four-byte slot that the managed side reads as an int after the call.
        /// </summary>
        [DllImport("mailcore")]
        private static extern int MailerCore_VMessageDecode(ref TMailerCoreCallbacks in_mailer_core_cb, nint buffer, int data_size, nint out_decode_data, nint next_position);

        /// <summary>
        /// Has the same argument shape as MailerCore_VMessageDecode. Only the managed side differs:
        /// it builds the message with CreateEditedMessage and a box type.
        /// </summary>
        [DllImport("mailcore")]
        private static extern int MailerCore_VMessageDecode_Edited(ref TMailerCoreCallbacks in_mailer_core_cb, nint buffer, int data_size, nint out_decode_data, nint next_position);

        /// <summary>
        /// Built once in the constructor and never replaced. Delegates passed to native code must
        /// stay reachable for as long as native code may call them. Keeping the struct in this
        /// property keeps its delegate instances alive as long as this object lives.
        /// </summary>
        public TMailerCoreCallbacks MailerCoreCallbacks { get; }
        /// <summary>
        /// Holds the MImap of the session in progress, or null between sessions. Each private
        /// callback dereferences it without taking the lock, so a callback that runs outside
        /// RunSession fails with a NullReferenceException.
        /// </summary>
        public BelriVo.Core.Protocol.MImap MImap { get; private set; } = null;
        /// <summary>
        /// Guards the assignments of MImap in RunSession and the check-then-call in
        /// RegisterSignalUid. Because of it, RegisterSignalUid never reaches an MImap that is being
        /// disposed and cleared.
        /// </summary>
        private readonly object MImapLock = new object();
        private readonly string TAG = "MailerCore";

        public MailerCore()
        {
            // The table captures method groups bound to this instance, so each callback reads this
            // object's MImap.
            MailerCoreCallbacks = NewMailCoreCallbacks();
        }

        /// <summary>
        /// Converts each private forwarding method into the matching delegate type. The field order
        /// the engine sees comes from the declaration order in TMailerCoreCallbacks, not from the
        /// order of this initializer. A field left out here would stay null and reach native code
        /// as a null function pointer.
        /// </summary>
        private TMailerCoreCallbacks NewMailCoreCallbacks()
        {
            return new TMailerCoreCallbacks
            {
                getMdbMailBodyLocationCbk = GetMdbMailBodyLocation,
                getMdbMailFromAddrSpecCbk = GetMdbMailFromAddrSpec,
                getMdbMailToAddrSpecCbk = GetMdbMailToAddrSpec,
                getMdbMailCcAddrSpecCbk = GetMdbMailCcAddrSpec,
                getMdbMailBccAddrSpecCbk = GetMdbMailBccAddrSpec,
                getMdbMailSubjectCbk = GetMdbMailSubject,
                getMdbMailHasBodyCbk = GetMdbMailHasBody,
                getMdbMailIsExistingCbk = GetMdbMailIsExisting,
                getMdbMailIsHtmlMailCbk = GetMdbMailIsHtmlMail,
                getMdbMailIsSentCbk = GetMdbMailIsSent,
                setMdbMailIsSentCbk = SetMdbMailIsSent, 
                getMdbMailIsBodyBrokenTailCbk = GetMdbMailIsBodyBrokenTail, 
                getMdbMailIsBrokenCbk = GetMdbMailIsBroken,
                getMdbMailIsForwardCbk = GetMdbMailIsForward,
                getMdbMailIsHiddenCbk = GetMdbMailIsHidden,
                getMdbMailBodyCbk = GetMdbMailBody,
                getMdbMailBodySourceSizeCbk = GetMdbMailBodySourceSize,
                getMdbMailBodyCharsetCbk = GetMdbMailBodyCharset,
                getMdbMailBodyEncodingCbk = GetMdbMailBodyEncoding,
                getMdbMailAttachmentCountCbk = GetMdbMailAttachmentCount,
                getMdbMailUidCbk = GetMdbMailUid,
                getMdbMailToCountCbk = GetMdbMailToCount,
                getMdbMailCcCountCbk = GetMdbMailCcCount,
                getMdbMailBccCountCbk = GetMdbMailBccCount,
                getMdbMailsCanAppendBodyCbk = GetMdbMailsCanAppendBody,
                getMdbBoxCountCbk = GetMdbBoxCount,
                getMdbFetchingUidCbk = GetMdbFetchingUid,
                getMdbLatestUidCbk = GetMdbLatestUid,
                getMdbUnfetchedUidCbk = GetMdbUnfetchedUid,
                registerMdbFetchingUidCbk = RegisterMdbFetchingUid,
                registerMdbUnfetchedUidCbk = RegisterMdbUnfetchedUid,
                getMdbIsExistingUidCbk = GetMdbIsExistingUid,
                getMdbImCurrentCapacityStatusCbk = GetMdbImCurrentCapacityStatus,
                setMdbRestMainOnRealServerCbk = SetMdbRestMainOnRealServer,
                getNewByteArrayCbk = GetNewByteArray,
                getAttachmentReceiveMaxSizeCbk = GetAttachmentReceiveMaxSize,
                getPasswordCbk = GetPassword,
                makeMD5DigestCbk = MakeMD5Digest,
                getAutoAttachRcvCbk = GetAutoAttachRcv,
                getAutoAttachRcvLimitSizeCbk = GetAutoAttachRcvLimitSize,
                getIndicationCbk = GetIndication,
                getMyAddressCbk = GetMyAddress,
                getReceivingMethodCbk = GetReceivingMethod,
                notifySessionInfoCbk = NotifySessionInfo,
                getCancelEventCbk = GetCancelEvent,
                getRegisteredUidEventCbk = GetRegisteredUidEvent,
                convertStringCharsetCbk = ConvertStringCharset,
                appendMdbMailBodyCbk = AppendMdbMailBody,
                newReceiptMailObjectCbk = NewReceiptMailObject,
                setMdbMailFlagsCbk = SetMdbMailFlags,
                setMdbUidHasBeenRemovedCbk = SetMdbUidHasBeenRemoved,
                setDateCbk = SetDate,
                setFlagsCbk = SetFlags,
                setBrokenTailCbk = SetBrokenTail,
                appendImAttachmentCbk = AppendImAttachment,
                setHtmlBodyCbk = SetHtmlBody,
                setPlainBodyCbk = SetPlainBody,
                setBodyCbk = SetBody,
                setBodyTypeCbk = SetBodyType,
                setAttachmentDataCbk = SetAttachmentData,
                setSubjectCbk = SetSubject,
                setRemoteUidCbk = SetRemoteUid,
                registerMdbReceiptMail = RegisterMdbReceiptMail,
                setFromFullCbk = SetFromFull,
                setReplyToFullCbk = SetReplyToFull,
                appendToFullCbk = AppendToFull,
                appendCcFullCbk = AppendCcFull,
                appendBccFullCbk = AppendBccFull,
                setFromCbk = SetFrom,
                setReplyToCbk = SetReplyTo,
                appendToCbk = AppendTo,
                appendCcCbk = AppendCc,
                appendBccCbk = AppendBcc,
                setIsExistInvalidFieldCbk = SetInvalidField,
                getSettingAttachReceiveMaxSizeByMediaTypeCbk = GetSettingAttachReceiveMaxSizeByMediaType,
                setMdbMailAttachmentReceivedCbk = SetMdbMailAttachmentReceived,
                getMdbMailAttachmentContentIDCbk = GetMdbMailAttachmentContentID,
                getMdbMailAttachmentDfFileNameCbk = GetMdbMailAttachmentDfFileName,
                getMdbMailAttachmentEncodingCbk = GetMdbMailAttachmentEncoding,
                getMdbMailAttachmentLocationCbk = GetMdbMailAttachmentLocation,
                getMdbMailAttachmentNameCbk = GetMdbMailAttachmentName,
                getMdbMailIsAttachmentDataCandidateForInDataCbk = GetMdbMailIsAttachmentDataCandidateForInData,
                getMdbMailAttachmentSourceSizeCbk = GetMdbMailAttachmentSourceSize,
                setMdbMailIsRemovedFromServerCbk = SetMdbMailIsRemovedFromServer,
                getMdbMailIsAttachmentDataExistingCbk = GetMdbMailIsAttachmentDataExisting,
                getMdbMailCanSaveAttachmentCbk = GetMdbMailCanSaveAttachment,
                setMdbMailAttachmentDataReceivedCbk = SetMdbMailAttachmentDataReceived,
                setMdbMailAttachmentTooBigCbk = SetMdbMailAttachmentTooBig,
                getInlineAttachmentReceiveSourceMaxSizeCbk = GetInlineAttachmentReceiveSourceMaxSize,
                htmlToPlainCbk = HtmlToPlain,
                getMdbMailAttachmentDataSizeCbk = GetMdbMailAttachmentDataSize,
                getMdbMailAttachmentEstimateSizeCbk = GetMdbMailAttachmentEstimateSize,
                getMdbMailAttachmentDataCbk = GetMdbMailAttachmentData,
                getSettingAttachReceiveSourceMaxSizeByMediaTypeCbk = GetSettingAttachReceiveSourceMaxSizeByMediaType,
                getMdbMailIsBodyReceivedCbk = GetMdbMailIsBodyReceived,
                getMdbMailIsRemovedFromServerCbk = GetMdbMailIsRemovedFromServer,
                writeVMessageCbk = WriteVMessage,
                getMdbMailAreaCbk = GetMdbMailArea,
                getMdbMailAttachmentMediaTypeByMsgIdCbk = GetMdbMailAttachmentMediaTypeByMsgId,
                getMdbMailAttachmentMediaTypeByDeviceNameCbk = GetMdbMailAttachmentMediaTypeByDeviceName,
                getMdbMailIsReadCbk = GetMdbMailIsRead,
                getMdbMailWeekDayCbk = GetMdbMailWeekDay,
                getMdbMailDayCbk = GetMdbMailDay,
                getMdbMailMonthCbk = GetMdbMailMonth,
                getMdbMailYearCbk = GetMdbMailYear,
                getMdbMailHourCbk = GetMdbMailHour,
                getMdbMailMinuteCbk = GetMdbMailMinute,
                getMdbMailSecondCbk = GetMdbMailSecond,
                getMdbMailReplyToAddrSpec = GetMdbMailReplyToAddrSpec,
                getMdbMailFromNameCbk = GetMdbMailFromName,
                getMdbMailToNameCbk = GetMdbMailToName,
                getMdbMailCcNameCbk = GetMdbMailCcName,
                getMdbMailIsSwfMailCbk = IsSwfMail,
                getMdbMailReleaseMemoryCbk = ReleaseMemory,
                getMdbMailIsNormalAttachmentDataExisting = IsNormalAttachmentDataExisting,
                getMdbMailTimeZoneOffset = GetTimeZoneOffset,
                isValidAddressCbk = IsValidAddress,
                setInvalidAddressExistCbk = SetInvalidAddressExist,
                setAttachmentOverCountCbk = SetAttachmentOverCount
            };
        }

        /// <summary>
        /// Low-level form that runs the native receive with tables supplied by the caller. The
        /// structs arrive by value and are passed by ref as local copies. It does not set MImap, so
        /// its callbacks work only when it is called inside RunSession, as the session overload
        /// does. Because it is virtual, a subclass can replace the native call while the session
        /// overload still wraps it.
        /// </summary>
        public virtual int ReceiveMessage(
            TMailerCoreCallbacks mailerCoreCallbacks, Network.TNetworkCallbacks networkCallbacks, FileOperation.TFileOperationCallbacks fileOperationCallbacks, 
            string userId, string serverAddress)
        {
            return MailerCore_ReceiveMessage(ref mailerCoreCallbacks, ref networkCallbacks, ref fileOperationCallbacks, userId, serverAddress);
        }

        /// <summary>
        /// Runs one receive session. RunSession publishes mimap, the native call reads and stores
        /// mail through the callbacks, and mimap is disposed before this method returns, so the
        /// caller must not reuse it.
        /// </summary>
        public int ReceiveMessage(BelriVo.Core.Protocol.MImap mimap, string userId, string serverAddress)
        {
            return RunSession(mimap, () =>
            {
                // Both helper tables are built inside the lambda, after RunSession has set MImap,
                // and they are created fresh for this one native call.
                var network = new Network(mimap.MImapNetwork);
                var fileOperation = new FileOperation();
                return ReceiveMessage(MailerCoreCallbacks, network.NetworkCallbacks, fileOperation.FileOperationCallbacks, userId, serverAddress);
            });
        }

        /// <summary>
        /// Brackets one native operation: it publishes mimap in MImap, runs sessionFunc
        /// synchronously on the calling thread, and then, whatever the outcome, disposes and clears
        /// MImap. It returns sessionFunc's result, and an exception from sessionFunc still reaches
        /// the caller after the cleanup.
        /// </summary>
        private int RunSession(BelriVo.Core.Protocol.MImap mimap, Func<int> sessionFunc)
        {
            // The lock covers only the assignment, not the native call. RegisterSignalUid can
            // therefore run on another thread while the session is in progress and see the
            // published MImap.
            lock (MImapLock)
            {
                MImap = mimap;
            }
            try
            {
                return sessionFunc();
            }
            finally
            {
                // Disposes whatever MImap holds at this point, which is the mimap set above as
                // long as sessions do not overlap. Clearing it under the same lock makes later
                // RegisterSignalUid calls return false instead of touching a disposed object.
                lock (MImapLock)
                {
                    MImap.Dispose();
                    MImap = null;
                }
            }
        }

        /// <summary>
        /// Registers uid and its callback with the MImap of the running session. Returns true when
        /// a session is active and the registration was handed over. Returns false when MImap is
        /// null, and in that case onStoredAction is dropped.
        /// </summary>
        public bool RegisterSignalUid(long uid, Action<long, bool> onStoredAction)
        {
            lock (MImapLock)
            {
                if (MImap != null)
                {
                    MImap.RegisterSignalUid(uid, onStoredAction);
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// msgId is narrowed with an int cast. In the default unchecked context this keeps only the
        /// low 32 bits: 4294967297 becomes 1, and 2147483648 becomes -2147483648. SendMessage,
        /// ReceiveAttachment and VMessageEncode narrow their message id the same way.
        /// </summary>
        public virtual int ReceiveBody(
            TMailerCoreCallbacks mailerCoreCallbacks, Network.TNetworkCallbacks networkCallbacks, 
            string userId, string serverAddress, long msgId)
        {
            var result = MailerCore_ReceiveBody(ref mailerCoreCallbacks, ref networkCallbacks, userId, serverAddress, (int)msgId);

            return result;
        }

        /// <summary>
        /// Body-only session. It builds just the network table, because the native body call takes
        /// no file-operation callbacks.
        /// </summary>
        public int ReceiveBody(BelriVo.Core.Protocol.MImap mimap, string userId, string serverAddress, long msgId)
        {
            return RunSession(mimap, () =>
            {
                var network = new Network(mimap.MImapNetwork);
                return ReceiveBody(MailerCoreCallbacks, network.NetworkCallbacks, userId, serverAddress, msgId);
            });
        }

        /// <summary>
        /// Low-level send. Like the other low-level entry points, it relies on an enclosing
        /// RunSession to set MImap for its callbacks.
        /// </summary>
        public virtual int SendMessage(
            TMailerCoreCallbacks mailerCoreCallbacks, Network.TNetworkCallbacks networkCallbacks, FileOperation.TFileOperationCallbacks fileOperationCallbacks,
            string userId, string serverAddress, string fromAddress, string fromName, string replytoAddress, long msgId)
        {
            return MailerCore_SendMessage(ref mailerCoreCallbacks, ref networkCallbacks, ref fileOperationCallbacks,
                userId, serverAddress, fromAddress, "", replytoAddress, (int)msgId);
        }

        /// <summary>
        /// Send session. The engine reads the stored message identified by msgId through the Get
        /// callbacks, and SetMdbMailIsSent is among the callbacks it is given.
        /// </summary>
        public int SendMessage(BelriVo.Core.Protocol.MImap mimap, string userId, string serverAddress,
            string fromAddress, string fromName, string replytoAddress, long msgId)
        {
            return RunSession(mimap, () =>
            {
                var network = new Network(mimap.MImapNetwork);
                var fileOperation = new FileOperation();
                return SendMessage(MailerCoreCallbacks, network.NetworkCallbacks, fileOperation.FileOperationCallbacks,
                   userId, serverAddress, fromAddress, fromName, replytoAddress, msgId);
            });
        }

        public virtual int ReceiveAttachment(
            TMailerCoreCallbacks mailerCoreCallbacks, Network.TNetworkCallbacks networkCallbacks, FileOperation.TFileOperationCallbacks fileOperationCallbacks, 
            string userId, string serverAddress, long msgId, int attachmentIndex)
        {
            var result = MailerCore_ReceiveAttachment(ref mailerCoreCallbacks, ref networkCallbacks, ref fileOperationCallbacks,
                                                    userId, serverAddress, (int)msgId, attachmentIndex);
            return result;
        }
         
        /// <summary>
        /// Attachment session for one attachment of message, chosen by attachmentIndex. The id
        /// passed to the engine is message.MessageId.
        /// </summary>
        public int ReceiveAttachment(BelriVo.Core.Protocol.MImap mimap, string userId, string serverAddress, IMessage message, int attachmentIndex)
        {
            return RunSession(mimap, () =>
            {
                var network = new Network(mimap.MImapNetwork);
                var fileOperation = new FileOperation();

                // Set on mimap inside the session and before the native call, so it is already in
                // place on the session's MImap before any engine callback can run.
                mimap.Currnet = message;

                return ReceiveAttachment(
                    MailerCoreCallbacks, network.NetworkCallbacks, fileOperation.FileOperationCallbacks, 
                    userId, serverAddress, message.MessageId, attachmentIndex);
            });
        }

        /// <summary>
        /// Keeps only the ids whose uid, read through GetMdbMailUid, is greater than zero. It
        /// copies those ids into unmanaged memory as 64-bit values and passes the block and its
        /// count to the engine. It returns -1 without calling the engine when msgIds is null or
        /// when no id passes the filter, so an empty array also yields -1. The filter reads MImap,
        /// so this method must run inside RunSession.
        /// </summary>
        public virtual int ReportJunkMsgs(
            TMailerCoreCallbacks mailerCoreCallbacks, Network.TNetworkCallbacks networkCallbacks,
            string userId, string serverAddress, long[] msgIds, string mailAddress)
        {
            if (msgIds == null)
            {
                return (-1);
            }

            var uids = new List<long>();
            // Each id is narrowed to int only for the uid lookup; the id kept in the list is the
            // original long. An id that appears twice in msgIds and passes the filter is kept
            // twice.
            foreach (var id in msgIds.Where((id) => (GetMdbMailUid((int)id) > 0)))
            {
                uids.Add(id);
            }

            if (uids.Count == 0)
            {
                return (-1);
            }

            // TotalCount takes the length of the whole input, not the filtered count. With five
            // ids of which three pass, TotalCount is 5 and the engine is told 3.
            MImap.TotalCount = msgIds.Length;

            // The block size in bytes is the count times sizeof(long), which is 8. Three ids need
            // 24 bytes, and Marshal.Copy writes them in list order.
            var size = uids.Count * Marshal.SizeOf(typeof(long));
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(uids.ToArray(), 0, ptr, uids.Count);

            // The engine receives the element count, uids.Count, not the byte size computed above.
            var result = MailerCore_ReportJunkMsgs(
                ref mailerCoreCallbacks, ref networkCallbacks,
                userId, serverAddress, ptr, uids.Count, mailAddress);

            // The block is released as soon as the call returns, so the engine must not keep the
            // pointer beyond the call.
            Marshal.FreeHGlobal(ptr);
                
            return result;
        }

        /// <summary>
        /// Junk report session with only the network table. msgIds are checked against stored uids
        /// inside the session, where MImap is available.
        /// </summary>
        public int ReportJunkMsgs(
            BelriVo.Core.Protocol.MImap mimap, string userId, string serverAddress, long[] msgIds, string mailAddress)
        {
            return RunSession(mimap, () =>
            {
                var network = new Network(mimap.MImapNetwork);
                return ReportJunkMsgs(
                    MailerCoreCallbacks, network.NetworkCallbacks,
                    userId, serverAddress, msgIds, mailAddress);
            });
        }

        /// <summary>
        /// No buffer is passed in either direction. Any encoded data can leave the engine only
        /// through the callbacks, such as WriteVMessage, which forwards a pointer and a length to
        /// MImap.
        /// </summary>
        public int VMessageEncode(TMailerCoreCallbacks mailerCoreCallbacks, long msgId)
        {
            // The charset argument is the fixed code 7, and msgId is narrowed to int.
            return MailerCore_VMessageEncode(ref mailerCoreCallbacks, (int)msgId, 7);
        }

        /// <summary>
        /// Encode session. No network or file-operation table is built, because the native encode
        /// takes only the mailer callbacks.
        /// </summary>
        public int VMessageEncode(BelriVo.Core.Protocol.MImap mimap, long msgId)
        {
            return RunSession(mimap, () =>
            {
                return VMessageEncode(MailerCoreCallbacks, msgId);
            });
        }

        /// <summary>
        /// Only the first buffer.Length bytes of buffer.Array are copied, so any bytes of the
        /// backing array past Length never reach the engine.
        /// </summary>
        public int VMessageBoxType(TMailerCoreCallbacks mailerCoreCallbacks, ByteBuffer buffer, nint next_position)
        {
            // One extra byte is allocated for a terminating zero. A 10-byte buffer takes 11 bytes,
            // offset 10 is set to 0, and data_size is passed as 11.
            var myDataInTheUmanagedEnvironment = Marshal.AllocHGlobal(buffer.Length + 1);

            Marshal.Copy(buffer.Array, 0, myDataInTheUmanagedEnvironment, buffer.Length);
            Marshal.WriteByte(myDataInTheUmanagedEnvironment, buffer.Length, 0);

            var result = MailerCore_VMessageBoxType(ref mailerCoreCallbacks,
                myDataInTheUmanagedEnvironment, buffer.Length + 1, next_position);
            // Freed right after the call, so the engine must not keep the pointer. next_position
            // belongs to the caller and is not freed here.
            Marshal.FreeHGlobal(myDataInTheUmanagedEnvironment);

            return result;
        }

        /// <summary>
        /// Maps the engine's numeric result onto VMessageBoxTypeResult. Any code not listed,
        /// including 0 and -1, becomes GenericError.
        /// </summary>
        public VMessageBoxTypeResult VMessageBoxType(BelriVo.Core.Protocol.MImap mimap, ByteBuffer buffer, nint next_position)
        {
            var result = RunSession(mimap, () =>
            {
                return VMessageBoxType(MailerCoreCallbacks, buffer, next_position);
            });

            // By this point RunSession has already disposed and cleared MImap, so only the int
            // outlives the session. For example, an engine result of 2 yields Inbox.
            switch (result)
            {
                case 1:
                    return VMessageBoxTypeResult.NotFound;
                case 2:
                    return VMessageBoxTypeResult.Inbox;
                case 3:
                    return VMessageBoxTypeResult.SentBox;
                case -2:
                    return VMessageBoxTypeResult.GenericError;
                case -3:
                    return VMessageBoxTypeResult.GenericError;
                default:
                    return VMessageBoxTypeResult.GenericError;
            }

        }

        /// <summary>
        /// Decodes one VMessage from buffer into a new IMessage for account and folder. It stores
        /// that message, the next position reported by the engine and the temporary attachment list
        /// into result. It uses mimap directly while the engine reaches MImap through the
        /// callbacks, so it must run inside RunSession with that same object, as the session
        /// overload arranges. The message is built and result is filled whatever int the engine
        /// returns, and that int is then returned as it is.
        /// </summary>
        public int VMessageDecode(TMailerCoreCallbacks mailerCoreCallbacks, BelriVo.Core.Protocol.MImap mimap, ByteBuffer buffer, IAccount account, IFolder folder, VMessageResult result)
        {
            // The receipt mail object comes from mimap and goes to the engine as out_decode_data.
            // The receipt-object callbacks, such as SetSubject and AppendTo, take such a pointer
            // as their first argument, and GetMImapMessage reads the object back below.
            var pointerReceiptMailObj = mimap.NewReceiptMailObject();
            // A four-byte slot, sized by Marshal.SizeOf for int, that the engine writes the next
            // position into. It is read with ReadInt32 after the call.
            var pointerNextPosition = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
            // Handed to the message creater and then stored in result.AttachmentDataList as the
            // same instance, so anything the creater adds is visible there.
            var temporaryAttachmentDataList = new List<TemporaryAttachmentData>();
            // The same zero-terminated copy as in VMessageBoxType: buffer.Length bytes plus one
            // trailing 0, with data_size counting the terminator.
            var in_data = Marshal.AllocHGlobal(buffer.Length + 1);

            Marshal.Copy(buffer.Array, 0, in_data, buffer.Length);
            Marshal.WriteByte(in_data, buffer.Length, 0);

            var returnValue = MailerCore_VMessageDecode(ref mailerCoreCallbacks,
                in_data, buffer.Length + 1, pointerReceiptMailObj, pointerNextPosition);

            // Constructed after the native call returns, so it sees the receipt object only once
            // the engine has finished with it.
            var messageCreater = new BelriVo.Core.Protocol.MImap.MImapVMessageMessageCreater(mimap, temporaryAttachmentDataList);

            var message = messageCreater.CreateMessage(mimap.GetMImapMessage(pointerReceiptMailObj), account, folder);

            // NextPosition is read from the slot before the slot is freed below; reading it after
            // FreeHGlobal would touch released memory.
            SetVMessageResult(result, message, Marshal.ReadInt32(pointerNextPosition), temporaryAttachmentDataList);

            // Only the two HGlobal blocks allocated in this method are freed here; the receipt
            // mail object came from mimap.
            Marshal.FreeHGlobal(pointerNextPosition);
            Marshal.FreeHGlobal(in_data);

            return returnValue;
        }

        /// <summary>
        /// Decode session. The same mimap is both the session's MImap and the argument the inner
        /// overload uses directly.
        /// </summary>
        public int VMessageDecode(BelriVo.Core.Protocol.MImap mimap, ByteBuffer buffer, IAccount account, IFolder folder, VMessageResult result)
        {
            return RunSession(mimap, () =>
            {
                return VMessageDecode(MailerCoreCallbacks, mimap, buffer, account, folder, result);
            });
        }

        /// <summary>
        /// Edited-message variant of VMessageDecode, with the same buffer handling and result
        /// filling. It calls MailerCore_VMessageDecode_Edited and builds the message with
        /// CreateEditedMessage, passing boxType, such as a value returned by VMessageBoxType.
        /// </summary>
        public int VMessageDecode_Edited(TMailerCoreCallbacks mailerCoreCallbacks, BelriVo.Core.Protocol.MImap mimap, ByteBuffer buffer, IAccount account, IFolder folder, VMessageResult result, VMessageBoxTypeResult boxType)
        {
            var pointerReceiptMailObj = mimap.NewReceiptMailObject();
            var pointerNextPosition = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)));
            var temporaryAttachmentDataList = new List<TemporaryAttachmentData>();
            var in_data = Marshal.AllocHGlobal(buffer.Length + 1);

            Marshal.Copy(buffer.Array, 0, in_data, buffer.Length);
            Marshal.WriteByte(in_data, buffer.Length, 0);

            var returnValue = MailerCore_VMessageDecode_Edited(ref mailerCoreCallbacks,
                in_data, buffer.Length + 1, pointerReceiptMailObj, pointerNextPosition);

            var messageCreater = new BelriVo.Core.Protocol.MImap.MImapVMessageMessageCreater(mimap, temporaryAttachmentDataList);

            // boxType reaches only the managed message creater; the native call above never sees
            // it.
            var message = messageCreater.CreateEditedMessage(mimap.GetMImapMessage(pointerReceiptMailObj), account, folder, boxType);

            SetVMessageResult(result, message, Marshal.ReadInt32(pointerNextPosition), temporaryAttachmentDataList);

            Marshal.FreeHGlobal(pointerNextPosition);
            Marshal.FreeHGlobal(in_data);

            return returnValue;
        }

        /// <summary>
        /// result is changed in place rather than returned, so the caller keeps the same object and
        /// reads all three outputs from it.
        /// </summary>
        private void SetVMessageResult(VMessageResult result, IMessage message, int nextPosition, IList<TemporaryAttachmentData> temporaryAttachmentDataList)
        {
            result.Message = message;
            result.NextPosition = nextPosition;
            result.AttachmentDataList = temporaryAttachmentDataList;
        }

        /// <summary>
        /// Edited decode session; otherwise it works like the VMessageDecode session overload.
        /// </summary>
        public int VMessageDecode_Edited(BelriVo.Core.Protocol.MImap mimap, ByteBuffer buffer, IAccount account, IFolder folder, VMessageResult result, VMessageBoxTypeResult boxType)
        {
            return RunSession(mimap, () =>
            {
                return VMessageDecode_Edited(MailerCoreCallbacks, mimap, buffer, account, folder, result, boxType);
            });
        }

        /// <summary>
        /// The callbacks from here on forward their arguments unchanged to MImap. Those that return
        /// a pointer and take an out length pointer pass the length slot through untouched, so what
        /// the pointer addresses and who releases it are decided by MImap.
        /// </summary>
        private nint GetMdbMailBodyLocation(int msgId, nint outLocationLen)
        {
            return MImap.GetMdbMailBodyLocation(msgId, outLocationLen);
        }

        private nint GetMdbMailFromAddrSpec(int msgId, nint outAddrLen)
        {
            return MImap.GetMdbMailFromAddrSpec(msgId, outAddrLen);
        }

        /// <summary>
        /// The To, Cc and Bcc address lookups share MImap.GetMdbMailToCcBccAddrSpec and differ only
        /// in the AddressType they pass. index selects the address within that list.
        /// </summary>
        private nint GetMdbMailToAddrSpec(int msgId, int index, nint outAddrLen)
        {
            return MImap.GetMdbMailToCcBccAddrSpec(msgId, index, outAddrLen, AddressType.To);
        }

        private nint GetMdbMailCcAddrSpec(int msgId, int index, nint outAddrLen)
        {
            return MImap.GetMdbMailToCcBccAddrSpec(msgId, index, outAddrLen, AddressType.Cc);
        }

        private nint GetMdbMailBccAddrSpec(int msgId, int index, nint outAddrLen)
        {
            return MImap.GetMdbMailToCcBccAddrSpec(msgId, index, outAddrLen, AddressType.Bcc);
        }

        private nint GetMdbMailSubject(int msgId, nint outSubjectLen)
        {
            return MImap.GetMdbMailSubject(msgId, outSubjectLen);
        }

        private bool GetMdbMailHasBody(int msgId)
        {
            return MImap.GetMdbMailHasBody(msgId);
        }

        private bool GetMdbMailIsExisting(int msgId)
        {
            return MImap.GetMdbMailIsExisting(msgId);
        }

        private bool GetMdbMailIsHtmlMail(int msgId)
        {
            return MImap.GetMdbMailIsHtmlMail(msgId);
        }

        private bool GetMdbMailIsSent(int msgId)
        {
            return MImap.GetMdbMailIsSent(msgId);
        }

        private void SetMdbMailIsSent(int msgId)
        {
            MImap.SetMdbMailIsSent(msgId);
        }

        private bool GetMdbMailIsBodyBrokenTail(int msgId)
        {
            return MImap.GetMdbMailIsBodyBrokenTail(msgId);
        }

        private bool GetMdbMailIsBroken(int msgId)
        {
            return MImap.GetMdbMailIsBroken(msgId);
        }

        private bool GetMdbMailIsForward(int msgId)
        {
            return MImap.GetMdbMailIsForward(msgId);
        }

        private bool GetMdbMailIsHidden(int msgId)
        {
            return MImap.GetMdbMailIsHidden(msgId);
        }

        private nint GetMdbMailBody(int msgId, nint outBodyLen)
        {
            return MImap.GetMdbMailBody(msgId, outBodyLen);
        }

        private int GetMdbMailBodySourceSize(int msgId)
        {
            return MImap.GetMdbMailBodySourceSize(msgId);
        }

        private int GetMdbMailBodyCharset(int msgId)
        {
            return MImap.GetMdbMailBodyCharset(msgId);
        }

        private int GetMdbMailBodyEncoding(int msgId)
        {
            return MImap.GetMdbMailBodyEncoding(msgId);
        }

        private int GetMdbMailAttachmentCount(int msgId)
        {
            return MImap.GetMdbMailAttachmentCount(msgId);
        }

        /// <summary>
        /// The value from MImap is cast to int for the engine. In the default unchecked context, a
        /// value above int.MaxValue wraps to a negative number, which the greater-than-zero filter
        /// in ReportJunkMsgs rejects.
        /// </summary>
        private int GetMdbMailUid(int msgId)
        {
            return (int)MImap.GetMdbMailUid(msgId);
        }

        /// <summary>
        /// The To, Cc and Bcc counts come from one MImap method keyed by AddressType and are cast
        /// to int.
        /// </summary>
        private int GetMdbMailToCount(int msgId)
        {
            return (int)MImap.GetMdbMailToCcBccCount(msgId, AddressType.To);
        }

        private int GetMdbMailCcCount(int msgId)
        {
            return (int)MImap.GetMdbMailToCcBccCount(msgId, AddressType.Cc);
        }

        private int GetMdbMailBccCount(int msgId)
        {
            return (int)MImap.GetMdbMailToCcBccCount(msgId, AddressType.Bcc);
        }

        /// <summary>
        /// Receives a raw pointer from the engine and hands it to MImap without reading it here.
        /// </summary>
        private bool GetMdbMailsCanAppendBody(IntPtr msgIds)
        {
            return MImap.GetMdbMailsCanAppendBody(msgIds);
        }

        private int GetMdbBoxCount(int boxCount)
        {
            return MImap.GetMdbBoxCount(boxCount);
        }

        /// <summary>
        /// The fetching uid and the latest uid are cast to int for the engine, as in GetMdbMailUid.
        /// </summary>
        private int GetMdbFetchingUid(int account)
        {
            return (int)MImap.GetMdbFetchingUid(account);
        }

        private int GetMdbLatestUid(int account)
        {
            return (int)MImap.GetMdbLatestUid(account);
        }

        private IntPtr GetMdbUnfetchedUid(int account, IntPtr outUidArrayNum)
        {
            return MImap.GetMdbUnfetchedUid(account, outUidArrayNum);
        }

        private bool RegisterMdbFetchingUid(int account, int uid)
        {
            return MImap.RegisterMdbFetchingUid(account, uid);
        }

        private bool RegisterMdbUnfetchedUid(int account, int uid)
        {
            return MImap.RegisterMdbUnfetchedUid(account, uid);
        }

        private bool GetMdbIsExistingUid(int account, int uid)
        {
            return MImap.GetMdbIsExistingUid(account, uid);
        }

        private int GetMdbImCurrentCapacityStatus()
        {
            return MImap.GetMdbImCurrentCapacityStatus();
        }

        private void SetMdbRestMainOnRealServer(int account, bool hasRest)
        {
            MImap.SetMdbRestMainOnRealServer(account, hasRest);
        }

        /// <summary>
        /// Lets the engine ask MImap for a buffer of length bytes; the returned pointer is whatever
        /// MImap supplies.
        /// </summary>
        private nint GetNewByteArray(int length)
        {
            return MImap.GetNewByteArray(length);
        }

        private int GetAttachmentReceiveMaxSize()
        {
            return MImap.GetAttachmentReceiveMaxSize();
        }

        private nint GetPassword(nint outPasswordLen)
        {
            return MImap.GetPassword(outPasswordLen);
        }

        /// <summary>
        /// Forwards the key and data pointers with their sizes. The digest pointer returns from
        /// MImap as the return value, and its length slot is passed through as outHashLen.
        /// </summary>
        private nint MakeMD5Digest(nint key, int keySize, nint data, int dataSize, nint outHashLen)
        {
            return MImap.MakeMD5Digest(key, keySize, data, dataSize, outHashLen);
        }

        private bool GetAutoAttachRcv()
        {
            return MImap.GetAutoAttachRcv();
        }

        private int GetAutoAttachRcvLimitSize()
        {
            return MImap.GetAutoAttachRcvLimitSize();
        }

        private int GetIndication()
        {
            return MImap.GetIndication();
        }

        private nint GetMyAddress(nint outAddressLen)
        {
            return MImap.GetMyAddress(outAddressLen);
        }

        private int GetReceivingMethod()
        {
            return MImap.GetReceivingMethod();
        }

        /// <summary>
        /// Passes the engine's ten progress values to MImap in the same order. All ten are int, so
        /// reordering parameters here or in the delegate would silently swap counts, sizes and
        /// codes.
        /// </summary>
        private void NotifySessionInfo(int sessionType, int comState, int subType, int errorCode, int totalCnt, int currentCnt, int privateCnt, int totalSize, int currentSize, int msgId)
        {
            MImap.NotifySessionInfo(sessionType, comState, subType, errorCode, totalCnt, currentCnt, privateCnt, totalSize, currentSize, msgId);
        }

        /// <summary>
        /// The engine sees exactly what MImap reports here for cancellation; nothing is cached on
        /// this side.
        /// </summary>
        private bool GetCancelEvent()
        {
            return MImap.GetCancelEvent();
        }

        /// <summary>
        /// Cast to int for the engine, as the uid callbacks are.
        /// </summary>
        private int GetRegisteredUidEvent()
        {
            return (int)MImap.GetRegisteredUidEvent();
        }

        private nint ConvertStringCharset(int srcCharset, int dstCharset, nint inoutStr, int strLen, nint outDstArrayLen)
        {
            return MImap.ConvertStringCharset(srcCharset, dstCharset, inoutStr, strLen, outDstArrayLen);
        }

        private bool AppendMdbMailBody(int msgId, IntPtr body, int bodyLen, bool brokenTail)
        {
            return MImap.AppendMdbMailBody(msgId, body, bodyLen, brokenTail);
        }

        /// <summary>
        /// The engine-side counterpart of the mimap.NewReceiptMailObject call that VMessageDecode
        /// makes itself; both go to the session's MImap.
        /// </summary>
        private nint NewReceiptMailObject()
        {
            return MImap.NewReceiptMailObject();
        }

        private void SetMdbMailFlags(int msgId, int isStructureIrregularity)
        {
            MImap.SetMdbMailFlags(msgId, isStructureIrregularity);
        }

        private void SetMdbUidHasBeenRemoved(int account, int uid)
        {
            MImap.SetMdbUidHasBeenRemoved(account, uid);
        }

        /// <summary>
        /// The date parts arrive as separate ints together with validity flags for the date and the
        /// zone. They are forwarded in the same order, so the parameter order must match the
        /// delegate and the native struct.
        /// </summary>
        private void SetDate(nint receiptMailObj, int isValidDate, int isValidZone, int year, int mon, int mday, int hour, int min, int sec, int msec, int zone)
        {
            MImap.SetDate(receiptMailObj, isValidDate, isValidZone, year, mon, mday, hour, min, sec, msec, zone);
        }

        private void SetFlags(nint receiptMailObj, int isHidden, int isFreemail, int isSeen, int isStractureIrregularity, int isBroken)
        {
            MImap.SetFlags(receiptMailObj, isHidden, isFreemail, isSeen, isStractureIrregularity, isBroken);
        }

        /// <summary>
        /// The widest callback: seventeen arguments forwarded by position. Name, device name,
        /// content id and location each arrive as a pointer with a separate length.
        /// </summary>
        private void AppendImAttachment(nint receiptMailObj, nint name, int nameLen, int nameCharset, int type, int subtype,
            nint deviceName, int deviceNameLen, int deviceNameCharset, int realSize, nint contentId, int contentIdLen, int isInData, nint location,
            int locationLen, int sourceSize, int encoding)
        {
            MImap.AppendImAttachment(receiptMailObj, name, nameLen, nameCharset, type, subtype, deviceName, deviceNameLen, deviceNameCharset,
                realSize, contentId, contentIdLen, isInData, location, locationLen, sourceSize, encoding);
        }

        private void SetHtmlBody(nint receiptMailObj, nint text, int textLen, int isBrokenTail,
            nint location, int locationLen, int sourceSize, int encoding, int charset)
        {
            MImap.SetHtmlBody(receiptMailObj, text, textLen, isBrokenTail, location, locationLen, sourceSize, encoding, charset);
        }

        private void SetPlainBody(nint receiptMailObj, nint text, int textLen, int isBrokenTail,
            nint location, int locationLen, int sourceSize, int encoding, int charset)
        {
            MImap.SetPlainBody(receiptMailObj, text, textLen, isBrokenTail, location, locationLen, sourceSize, encoding, charset);
        }

        private void SetAttachmentData(nint receiptMailObj, nint data, int dataLen)
        {
            MImap.SetAttachmentData(receiptMailObj, data, dataLen);
        }

        private void SetSubject(nint receiptMailObj, nint subject, int subjectLen, int charset)
        {
            MImap.SetSubject(receiptMailObj, subject, subjectLen, charset);
        }

        private void SetRemoteUid(nint receiptMailObj, int isRemote, int uid)
        {
            MImap.SetRemoteUid(receiptMailObj, isRemote, uid);
        }

        /// <summary>
        /// MImap's result is held as a long and cast to int for the engine, which wraps in the
        /// default unchecked context above int.MaxValue.
        /// </summary>
        private int RegisterMdbReceiptMail(nint receiptMailObj, int account)
        {
            long result = MImap.RegisterMdbReceiptMail(receiptMailObj, account);

            return (int)result;
        }

        /// <summary>
        /// The Full variants carry an address and a display name, each with its own length and
        /// charset. The plain SetFrom, SetReplyTo and Append variants further down carry the
        /// address only.
        /// </summary>
        private void SetFromFull(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset, nint nickName, int nickNameLen, int nickNameCharset)
        {
            MImap.SetFromFull(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
        }

        private void SetReplyToFull(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset, nint nickName, int nickNameLen, int nickNameCharset)
        {
            MImap.SetReplyToFull(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
        }

        private void AppendToFull(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset, nint nickName, int nickNameLen, int nickNameCharset)
        {
            MImap.AppendToFull(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
        }

        private void AppendCcFull(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset, nint nickName, int nickNameLen, int nickNameCharset)
        {
            MImap.AppendCcFull(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
        }

        private void SetFrom(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset)
        {
            MImap.SetFrom(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset);
        }

        private void SetReplyTo(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset)
        {
            MImap.SetReplyTo(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset);
        }

        private void AppendTo(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset)
        {
            MImap.AppendTo(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset);
        }

        private void AppendCc(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset)
        {
            MImap.AppendCc(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset);
        }

        private int GetSettingAttachReceiveMaxSizeByMediaType(int mediaType)
        {
            return MImap.GetSettingAttachReceiveMaxSizeByMediaType(mediaType);
        }

        private bool SetMdbMailAttachmentReceived(int msgId, int index, nint deviceName, int deviceNameLen, int size)
        {
            return MImap.SetMdbMailAttachmentReceived(msgId, index, deviceName, deviceNameLen, size);
        }

        private nint GetMdbMailAttachmentContentID(int msgId, int index, nint outContentIdLen)
        {
            return MImap.GetMdbMailAttachmentContentID(msgId, index, outContentIdLen);
        }

        private nint GetMdbMailAttachmentDfFileName(int msgId, int index, nint outDeviceFileNameLen)
        {
            return MImap.GetMdbMailAttachmentDfFileName(msgId, index, outDeviceFileNameLen);
        }

        private int GetMdbMailAttachmentEncoding(int msgId, int index)
        {
            return MImap.GetMdbMailAttachmentEncoding(msgId, index);
        }

        private nint GetMdbMailAttachmentLocation(int msgId, int index, nint outLocationLen)
        {
            return MImap.GetMdbMailAttachmentLocation(msgId, index, outLocationLen);
        }

        private nint GetMdbMailAttachmentName(int msgId, int index, nint outFileNameLen)
        {
            return MImap.GetMdbMailAttachmentName(msgId, index, outFileNameLen);
        }

        private bool GetMdbMailIsAttachmentDataCandidateForInData(int msgId, int index)
        {
            return MImap.GetMdbMailIsAttachmentDataCandidateForInData(msgId, index);
        }

        private int GetMdbMailAttachmentSourceSize(int msgId, int index)
        {
            return MImap.GetMdbMailAttachmentSourceSize(msgId, index);
        }

        private int SetMdbMailIsRemovedFromServer(int msgId)
        {
            return MImap.SetMdbMailIsRemovedFromServer(msgId);
        }

        private int GetMdbMailIsAttachmentDataExisting(int msgId, int index)
        {
            return MImap.GetMdbMailIsAttachmentDataExisting(msgId, index);
        }

        private int GetMdbMailCanSaveAttachment(int msgId, int index)
        {
            return MImap.GetMdbMailCanSaveAttachment(msgId, index);
        }

        private int SetMdbMailAttachmentDataReceived(int msgId, int index, nint attachmentData, int attachmentDataSize)
        {
            return MImap.SetMdbMailAttachmentDataReceived(msgId, index, attachmentData, attachmentDataSize);
        }

        private int SetMdbMailAttachmentTooBig(int msgId, int index, int size)
        {
            return MImap.SetMdbMailAttachmentTooBig(msgId, index, size);
        }

        private int GetInlineAttachmentReceiveSourceMaxSize()
        {
            return MImap.GetInlineAttachmentReceiveSourceMaxSize ();
        }

        private nint HtmlToPlain(nint html, int htmlLen, nint outPlainLen)
        {
            return MImap.HtmlToPlain(html, htmlLen, outPlainLen);
        }

        private int GetMdbMailAttachmentDataSize(int msgId, int index)
        {
            return MImap.GetMdbMailAttachmentDataSize(msgId, index);
        }

        private int GetMdbMailAttachmentEstimateSize(int msgId, int index)
        {
            return MImap.GetMdbMailAttachmentEstimateSize(msgId, index);
        }

        private nint GetMdbMailAttachmentData(int msgId, int index, nint outAttachDataLen)
        {
            return MImap.GetMdbMailAttachmentData(msgId, index, outAttachDataLen);
        }

        private int GetSettingAttachReceiveSourceMaxSizeByMediaType(int mediaType)
        {
            return MImap.GetSettingAttachReceiveSourceMaxSizeByMediaType();
        }

        private int GetMdbMailIsBodyReceived(int msgId)
        {
            return MImap.GetMdbMailIsBodyReceived(msgId);
        }

        private int GetMdbMailIsRemovedFromServer(int msgId)
        {
            return MImap.GetMdbMailIsRemovedFromServer(msgId);
        }

        /// <summary>
        /// Forwards a data pointer and its length to MImap.WriteVMessage and returns MImap's int
        /// result to the engine.
        /// </summary>
        private int WriteVMessage(nint data, int length)
        {
            return MImap.WriteVMessage(data, length);
        }

        private int GetMdbMailArea(int msgId)
        {
            return MImap.GetMdbMailArea(msgId);
        }

        private int GetMdbMailAttachmentMediaTypeByMsgId(int msgId, int index)
        {
            return MImap.GetMdbMailAttachmentMediaTypeByMsgId(msgId, index);
        }

        private int GetMdbMailAttachmentMediaTypeByDeviceName(nint deviceName, int deviceNameLen)
        {
            return MImap.GetMdbMailAttachmentMediaTypeByDeviceName(deviceName, deviceNameLen);
        }

        private bool GetMdbMailIsRead(int msgId)
        {
            return MImap.GetMdbMailIsRead(msgId);
        }

        /// <summary>
        /// Each date-part callback returns a bool and takes an output pointer, which goes to MImap
        /// unchanged.
        /// </summary>
        private bool GetMdbMailWeekDay(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailWeekDay(msgId, outPtr);
        }

        private bool GetMdbMailDay(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailDay(msgId, outPtr);
        }

        private bool GetMdbMailMonth(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailMonth(msgId, outPtr);
        }

        private bool GetMdbMailYear(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailYear(msgId, outPtr);
        }

        private bool GetMdbMailHour(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailHour(msgId, outPtr);
        }

        private bool GetMdbMailMinute(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailMinute(msgId, outPtr);
        }

        private bool GetMdbMailSecond(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailSecond(msgId, outPtr);
        }

        private nint GetMdbMailReplyToAddrSpec(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailReplyToAddrSpec(msgId, outPtr);
        }

        private nint GetMdbMailFromName(int msgId, nint outPtr)
        {
            return MImap.GetMdbMailFromName(msgId, outPtr);
        }

        private nint GetMdbMailToName(int msgId, int index, nint outPtr)
        {
            return MImap.GetMdbMailToName(msgId, index, outPtr);
        }

        private nint GetMdbMailCcName(int msgId, int index, nint outPtr)
        {
            return MImap.GetMdbMailCcName(msgId, index, outPtr);
        }

        private bool IsSwfMail(int msgId)
        {
            return MImap.IsSwfMail(msgId);
        }

        /// <summary>
        /// Hands a pointer from the engine to MImap.ReleaseMemory.
        /// </summary>
        private void ReleaseMemory(nint ptr)
        {
            MImap.ReleaseMemory(ptr);
        }

        private bool IsNormalAttachmentDataExisting(int msgId, int index)
        {
            return MImap.IsNormalAttachmentDataExisting(msgId, index);
        }

        private int GetTimeZoneOffset()
        {
            return MImap.GetTimeZoneOffset();
        }

        private void SetAttachmentOverCount()
        {
            MImap.SetAttachmentOverCount();
        }

        private void SetInvalidAddressExist()
        {
            MImap.SetInvalidAddressExist();
        }

        /// <summary>
        /// Wired to the setIsExistInvalidFieldCbk field; the method name and the field name differ,
        /// so search for both when tracing calls.
        /// </summary>
        private void SetInvalidField(nint mailObj, bool inValid)
        {
            MImap.SetInvalidField(mailObj, inValid);
        }

        private void AppendBcc(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset)
        {
            MImap.AppendBcc(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset);
        }

        private void AppendBccFull(nint receiptMailObj, nint addrSpec, int addrSpecLen, int addrSpecCharset, nint nickName, int nickNameLen, int nickNameCharset)
        {
            MImap.AppendBccFull(receiptMailObj, addrSpec, addrSpecLen, addrSpecCharset, nickName, nickNameLen, nickNameCharset);
        }

        private bool IsValidAddress(nint address, int length)
        {
            return MImap.IsValidAddress(address, length);
        }

        private void SetBodyType(nint mailObj, bool isHtml)
        {
            MImap.SetBodyType(mailObj, isHtml);
        }

        private void SetBrokenTail(nint receiptMailObj, bool isBrokenTail)
        {
            MImap.SetBrokenTail(receiptMailObj, isBrokenTail);
        }

        private void SetBody(nint mailObj, nint text, int textLen, int charset)
        {
            MImap.SetBody(mailObj, text, textLen, charset);
        }

        /// <summary>
        /// Mirrors the engine's callback table. With sequential layout and 4-byte packing, each
        /// delegate field becomes one function pointer in declaration order. Adding, removing or
        /// reordering a field changes the offsets the engine reads, so the native side must be
        /// changed to match.
        /// </summary>
        [StructLayout (LayoutKind.Sequential, Pack=4)]
        public struct TMailerCoreCallbacks
        {
            public TMailerCoreCallbacks_GetMdbMailBodyLocation getMdbMailBodyLocationCbk;
            public TMailerCoreCallbacks_GetMdbMailFromAddrSpec getMdbMailFromAddrSpecCbk;
            public TMailerCoreCallbacks_GetMdbMailToAddrSpec getMdbMailToAddrSpecCbk;
            public TMailerCoreCallbacks_GetMdbMailCcAddrSpec getMdbMailCcAddrSpecCbk;
            public TMailerCoreCallbacks_GetMdbMailBccAddrSpec getMdbMailBccAddrSpecCbk;
            public TMailerCoreCallbacks_GetMdbMailSubject getMdbMailSubjectCbk;
            public TMailerCoreCallbacks_GetMdbMailHasBody getMdbMailHasBodyCbk;
            public TMailerCoreCallbacks_GetMdbMailIsExisting getMdbMailIsExistingCbk;
            public TMailerCoreCallbacks_GetMdbMailIsHtmlMail getMdbMailIsHtmlMailCbk;
            public TMailerCoreCallbacks_GetMdbMailIsSent getMdbMailIsSentCbk;
            public TMailerCoreCallbacks_SetMdbMailIsSent setMdbMailIsSentCbk;
            public TMailerCoreCallbacks_GetMdbMailIsBodyBrokenTail getMdbMailIsBodyBrokenTailCbk;
            public TMailerCoreCallbacks_GetMdbMailIsBroken getMdbMailIsBrokenCbk;
            public TMailerCoreCallbacks_GetMdbMailIsForward getMdbMailIsForwardCbk;
            public TMailerCoreCallbacks_GetMdbMailIsHidden getMdbMailIsHiddenCbk;
            public TMailerCoreCallbacks_GetMdbMailBody getMdbMailBodyCbk;
            public TMailerCoreCallbacks_GetMdbMailBodySourceSize getMdbMailBodySourceSizeCbk;
            public TMailerCoreCallbacks_GetMdbMailBodyCharset getMdbMailBodyCharsetCbk;
            public TMailerCoreCallbacks_GetMdbMailBodyEncoding getMdbMailBodyEncodingCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentCount getMdbMailAttachmentCountCbk;
            public TMailerCoreCallbacks_GetMdbMailUid getMdbMailUidCbk;
            public TMailerCoreCallbacks_GetMdbMailToCount getMdbMailToCountCbk;
            public TMailerCoreCallbacks_GetMdbMailCcCount getMdbMailCcCountCbk;
            public TMailerCoreCallbacks_GetMdbMailBccCount getMdbMailBccCountCbk;
            public TMailerCoreCallbacks_GetMdbMailsCanAppendBody getMdbMailsCanAppendBodyCbk;
            public TMailerCoreCallbacks_GetMdbBoxCount getMdbBoxCountCbk;
            public TMailerCoreCallbacks_GetMdbFetchingUid getMdbFetchingUidCbk;
            public TMailerCoreCallbacks_GetMdbLatestUid getMdbLatestUidCbk;
            public TMailerCoreCallbacks_GetMdbUnfetchedUid getMdbUnfetchedUidCbk;
            public TMailerCoreCallbacks_RegisterMdbFetchingUid registerMdbFetchingUidCbk;
            public TMailerCoreCallbacks_RegisterMdbUnfetchedUid registerMdbUnfetchedUidCbk;
            public TMailerCoreCallbacks_GetMdbIsExistingUid getMdbIsExistingUidCbk;
            public TMailerCoreCallbacks_GetMdbImCurrentCapacityStatus getMdbImCurrentCapacityStatusCbk;
            public TMailerCoreCallbacks_SetMdbRestMainOnRealServer setMdbRestMainOnRealServerCbk;
            public TMailerCoreCallbacks_GetNewByteArray getNewByteArrayCbk;
            public TMailerCoreCallbacks_GetAttachmentReceiveMaxSize getAttachmentReceiveMaxSizeCbk;
            public TMailerCoreCallbacks_GetPassword getPasswordCbk;
            public TMailerCoreCallbacks_MakeMD5Digest makeMD5DigestCbk;
            public TMailerCoreCallbacks_GetAutoAttachRcv getAutoAttachRcvCbk;
            public TMailerCoreCallbacks_GetAutoAttachRcvLimitSize getAutoAttachRcvLimitSizeCbk;
            public TMailerCoreCallbacks_GetIndication getIndicationCbk;
            public TMailerCoreCallbacks_GetMyAddress getMyAddressCbk;
            public TMailerCoreCallbacks_GetReceivingMethod getReceivingMethodCbk;
            public TMailerCoreCallbacks_NotifySessionInfo notifySessionInfoCbk;
            public TMailerCoreCallbacks_GetCancelEvent getCancelEventCbk;
            public TMailerCoreCallbacks_GetRegisteredUidEvent getRegisteredUidEventCbk;
            public TMailerCoreCallbacks_ConvertStringCharset convertStringCharsetCbk;
            public TMailerCoreCallbacks_AppendMdbMailBody appendMdbMailBodyCbk;
            public TMailerCoreCallbacks_NewReceiptMailObject newReceiptMailObjectCbk;
            public TMailerCoreCallbacks_SetMdbMailFlags setMdbMailFlagsCbk;
            public TMailerCoreCallbacks_SetMdbUidHasBeenRemoved setMdbUidHasBeenRemovedCbk;
            public TMailerCoreCallbacks_SetDate setDateCbk;
            public TMailerCoreCallbacks_SetFlags setFlagsCbk;
            public TMailerCoreCallbacks_SetBrokenTail setBrokenTailCbk;
            public TMailerCoreCallbacks_AppendImAttachment appendImAttachmentCbk;
            public TMailerCoreCallbacks_SetHtmlBody setHtmlBodyCbk;
            public TMailerCoreCallbacks_SetPlainBody setPlainBodyCbk;
            public TMailerCoreCallbacks_SetBody setBodyCbk;
            public TMailerCoreCallbacks_SetBodyType setBodyTypeCbk;
            public TMailerCoreCallbacks_SetAttachmentData setAttachmentDataCbk;
            public TMailerCoreCallbacks_SetSubject setSubjectCbk;
            public TMailerCoreCallbacks_SetRemoteUid setRemoteUidCbk; 
            public TMailerCoreCallbacks_RegisterMdbReceiptMail registerMdbReceiptMail;
            public TMailerCoreCallbacks_SetFromFull setFromFullCbk;
            public TMailerCoreCallbacks_SetReplyToFull setReplyToFullCbk;
            public TMailerCoreCallbacks_AppendToFull appendToFullCbk;
            public TMailerCoreCallbacks_AppendCcFull appendCcFullCbk;
            public TMailerCoreCallbacks_AppendBccFull appendBccFullCbk;
            public TMailerCoreCallbacks_SetFrom setFromCbk;
            public TMailerCoreCallbacks_SetReplyTo setReplyToCbk;
            public TMailerCoreCallbacks_AppendTo appendToCbk;
            public TMailerCoreCallbacks_AppendCc appendCcCbk;
            public TMailerCoreCallbacks_AppendBcc appendBccCbk;
            public TMailerCoreCallbacks_SetInvalidField setIsExistInvalidFieldCbk;
            public TMailerCoreCallbacks_GetSettingAttachReceiveMaxSizeByMediaType getSettingAttachReceiveMaxSizeByMediaTypeCbk;
            public TMailerCoreCallbacks_SetMdbMailAttachmentReceived setMdbMailAttachmentReceivedCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentContentID getMdbMailAttachmentContentIDCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentDfFileName getMdbMailAttachmentDfFileNameCbk;
            public MailerCoreCallbacks_GetMdbMailAttachmentEncoding getMdbMailAttachmentEncodingCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentLocation getMdbMailAttachmentLocationCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentName getMdbMailAttachmentNameCbk;
            public TMailerCoreCallbacks_GetMdbMailIsAttachmentDataCandidateForInData getMdbMailIsAttachmentDataCandidateForInDataCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentSourceSize getMdbMailAttachmentSourceSizeCbk;
            public TMailerCoreCallbacks_SetMdbMailIsRemovedFromServer setMdbMailIsRemovedFromServerCbk;
            public TMailerCoreCallbacks_GetMdbMailIsAttachmentDataExisting getMdbMailIsAttachmentDataExistingCbk;
            public TMailerCoreCallbacks_GetMdbMailCanSaveAttachment getMdbMailCanSaveAttachmentCbk;
            public TMailerCoreCallbacks_SetMdbMailAttachmentDataReceived setMdbMailAttachmentDataReceivedCbk;
            public TMailerCoreCallbacks_SetMdbMailAttachmentTooBig setMdbMailAttachmentTooBigCbk;
            public TMailerCoreCallbacks_GetInlineAttachmentReceiveSourceMaxSize getInlineAttachmentReceiveSourceMaxSizeCbk;
            public TMailerCoreCallbacks_HtmlToPlain htmlToPlainCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentDataSize getMdbMailAttachmentDataSizeCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentEstimateSize getMdbMailAttachmentEstimateSizeCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentData getMdbMailAttachmentDataCbk;
            public TMailerCoreCallbacks_GetSettingAttachReceiveSourceMaxSizeByMediaType getSettingAttachReceiveSourceMaxSizeByMediaTypeCbk;
            public TMailerCoreCallbacks_GetMdbMailIsBodyReceived getMdbMailIsBodyReceivedCbk;
            public TMailerCoreCallbacks_GetMdbMailIsRemovedFromServer getMdbMailIsRemovedFromServerCbk;
            public TMailerCoreCallbacks_WriteVMessage writeVMessageCbk;
            public TMailerCoreCallbacks_GetMailArea getMdbMailAreaCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentMediaTypeByMsgId getMdbMailAttachmentMediaTypeByMsgIdCbk;
            public TMailerCoreCallbacks_GetMdbMailAttachmentMediaTypeByDeviceName getMdbMailAttachmentMediaTypeByDeviceNameCbk;
            public TMailerCoreCallbacks_GetMdbMailIsRead getMdbMailIsReadCbk;
            public TMailerCoreCallbacks_GetWeekDay getMdbMailWeekDayCbk;
            public TMailerCoreCallbacks_GetDay getMdbMailDayCbk;
            public TMailerCoreCallbacks_GetMonth getMdbMailMonthCbk;
            public TMailerCoreCallbacks_GetYear getMdbMailYearCbk;
            public TMailerCoreCallbacks_GetHour getMdbMailHourCbk;
            public TMailerCoreCallbacks_GetMinute getMdbMailMinuteCbk;
            public TMailerCoreCallbacks_GetSecond getMdbMailSecondCbk;
            public TMailerCoreCallbacks_GetReplyToAddrSpec getMdbMailReplyToAddrSpec;
            public TMailerCoreCallbacks_GetFromName getMdbMailFromNameCbk;
            public TMailerCoreCallbacks_GetToName getMdbMailToNameCbk;
            public TMailerCoreCallbacks_GetCcName getMdbMailCcNameCbk;
            public TMailerCoreCallbacks_IsSwfMail getMdbMailIsSwfMailCbk;
            public TMailerCoreCallbacks_ReleaseUnmanagedMemory getMdbMailReleaseMemoryCbk;
            public TMailerCoreCallbacks_GetIsNormalAttachmentDataExisting getMdbMailIsNormalAttachmentDataExisting;
            public TMailerCoreCallbacks_GetTimeZoneOffset getMdbMailTimeZoneOffset;
            public TMailerCoreCallbacks_IsValidAddress isValidAddressCbk;
            public TMailerCoreCallbacks_SeInvalidAddressExist setInvalidAddressExistCbk;
            /// <summary>
            /// All fields are function pointers, so the native size of the table is the field count
            /// times the pointer size. On a 64-bit process an 8-byte pointer is already 4-byte
            /// aligned, so no padding is added.
            /// </summary>
            public TMailerCoreCallbacks_setAttachmentOverCount setAttachmentOverCountCbk;
        }

        /// <summary>
        /// Delegate signatures for the callback table. Each must match the engine's function type
        /// in parameter order and size: IntPtr and nint are pointer-sized, int is 32 bits, and bool
        /// uses the default interop marshalling as a four-byte value.
        /// </summary>
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailBodyLocation(int msgId, IntPtr outLocationLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailFromAddrSpec(int msgId, IntPtr outAddrLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailToAddrSpec(int msgId, int index, IntPtr outAddrLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailCcAddrSpec(int msgId, int index, IntPtr outAddrLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailBccAddrSpec(int msgId, int index, IntPtr outAddrLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailSubject(int msgId, IntPtr outSubjectLen);
        public delegate bool TMailerCoreCallbacks_GetMdbMailHasBody(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsExisting(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsHtmlMail(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsSent(int msgId);
        public delegate void TMailerCoreCallbacks_SetMdbMailIsSent(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsBodyBrokenTail(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsBroken(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsForward(int msgId);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsHidden(int msgId);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailBody(int msgId, IntPtr outBodyLen);
        public delegate int TMailerCoreCallbacks_GetMdbMailBodySourceSize(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailBodyCharset(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailBodyEncoding(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailAttachmentCount(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailUid(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailToCount(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailCcCount(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailBccCount(int msgId);
        /// <summary>
        /// The engine passes a pointer to its own id list; no code in this class reads it.
        /// </summary>
        public delegate bool TMailerCoreCallbacks_GetMdbMailsCanAppendBody(IntPtr msgIds);
        public delegate int TMailerCoreCallbacks_GetMdbBoxCount(int boxCount);
        public delegate int TMailerCoreCallbacks_GetMdbFetchingUid(int account);
        public delegate int TMailerCoreCallbacks_GetMdbLatestUid(int account);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbUnfetchedUid(int account, IntPtr outUidArrayNum);
        public delegate bool TMailerCoreCallbacks_RegisterMdbFetchingUid(int account, int uid);
        public delegate bool TMailerCoreCallbacks_RegisterMdbUnfetchedUid(int account, int uid);
        public delegate bool TMailerCoreCallbacks_GetMdbIsExistingUid(int account, int uid);
        public delegate int TMailerCoreCallbacks_GetMdbImCurrentCapacityStatus();
        public delegate void TMailerCoreCallbacks_SetMdbRestMainOnRealServer(int account, bool hasRest);
        public delegate IntPtr TMailerCoreCallbacks_GetNewByteArray(int length);
        public delegate int TMailerCoreCallbacks_GetAttachmentReceiveMaxSize();
        public delegate IntPtr TMailerCoreCallbacks_GetPassword(IntPtr outPasswordLen);
        public delegate IntPtr TMailerCoreCallbacks_MakeMD5Digest(IntPtr key, int keySize, IntPtr data, int dataSize, IntPtr outHashLen);
        public delegate bool TMailerCoreCallbacks_GetAutoAttachRcv();
        public delegate int TMailerCoreCallbacks_GetAutoAttachRcvLimitSize();
        public delegate int TMailerCoreCallbacks_GetIndication();
        public delegate IntPtr TMailerCoreCallbacks_GetMyAddress(IntPtr outAddressLen);
        public delegate int TMailerCoreCallbacks_GetReceivingMethod();
        /// <summary>
        /// The parameter named cnt here is totalCnt in the forwarding method; the marshaller cares
        /// only about position.
        /// </summary>
        public delegate void TMailerCoreCallbacks_NotifySessionInfo(int sessionType, int comState, int subType, int errorCode, int cnt, int currentCnt, int privateCnt, int totalSize, int currentSize, int msgId);
        public delegate bool TMailerCoreCallbacks_GetCancelEvent();
        public delegate int TMailerCoreCallbacks_GetRegisteredUidEvent();
        public delegate IntPtr TMailerCoreCallbacks_ConvertStringCharset(int srcCharset, int dstCharset, IntPtr inoutStr, int strLen, IntPtr outDstArrayLen);
        public delegate bool TMailerCoreCallbacks_AppendMdbMailBody(int msgId, IntPtr body, int bodyLen, bool brokenTail);
        /// <summary>
        /// Takes no arguments; the engine gets a new receipt mail object pointer from the session's
        /// MImap.
        /// </summary>
        public delegate IntPtr TMailerCoreCallbacks_NewReceiptMailObject();
        public delegate void TMailerCoreCallbacks_SetMdbMailFlags(int msgId, int isStructureIrregularity);
        public delegate void TMailerCoreCallbacks_SetMdbUidHasBeenRemoved(int account, int uid);
        public delegate void TMailerCoreCallbacks_SetDate(IntPtr receiptMailObj, int isValidDate, int isValidZone, int year, int mon, int mday, int hour, int min, int sec, int msec, int zone);
        public delegate void TMailerCoreCallbacks_SetFlags(IntPtr receiptMailObj, int isHidden, int isFreemail, int isSeen, int isStractureIrregularity, int isBroken);
        public delegate void TMailerCoreCallbacks_SetBrokenTail(IntPtr receiptMailObj, bool isBrokenTail);
        /// <summary>
        /// Seventeen parameters. Name, device name, content id and location each arrive as a
        /// pointer with a separate length.
        /// </summary>
        public delegate void TMailerCoreCallbacks_AppendImAttachment(IntPtr receiptMailObj, IntPtr name, int nameLen, int nameCharset, int type, int subtype, IntPtr deviceName, int deviceNameLen, int deviceNameCharset, int realSize,
            IntPtr contentId, int contentIdLen, int isInData, IntPtr location, int locationLen, int sourceSize, int encoding);
        public delegate void TMailerCoreCallbacks_SetHtmlBody(IntPtr receiptMailObj, IntPtr text, int textLen, int isBrokenTail,
            IntPtr location, int locationLen, int sourceSize, int encoding, int charset);
        public delegate void TMailerCoreCallbacks_SetPlainBody(IntPtr receiptMailObj, IntPtr text, int textLen, int isBrokenTail,
            IntPtr location, int locationLen, int sourceSize, int encoding, int charset);
        public delegate void TMailerCoreCallbacks_SetBody(IntPtr mailObj, IntPtr text, int textLen, int charset);
        public delegate void TMailerCoreCallbacks_SetBodyType(IntPtr mailObj, bool isHtml);
        public delegate void TMailerCoreCallbacks_SetAttachmentData(IntPtr receiptMailObj, IntPtr data, int dataLen);
        public delegate void TMailerCoreCallbacks_SetSubject(IntPtr receiptMailObj, IntPtr subject, int subjectLen, int charset);
        public delegate void TMailerCoreCallbacks_SetRemoteUid(IntPtr receiptMailObj, int isRemote, int uid);
        public delegate int TMailerCoreCallbacks_RegisterMdbReceiptMail(IntPtr receiptMailObj, int account);
        public delegate void TMailerCoreCallbacks_SetFromFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset, IntPtr nickName, int nickNameLen, int nickNameCharset);
        public delegate void TMailerCoreCallbacks_SetReplyToFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset, IntPtr nickName, int nickNameLen, int nickNameCharset);
        public delegate void TMailerCoreCallbacks_AppendToFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset, IntPtr nickName, int nickNameLen, int nickNameCharset);
        public delegate void TMailerCoreCallbacks_AppendCcFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset, IntPtr nickName, int nickNameLen, int nickNameCharset);
        public delegate void TMailerCoreCallbacks_AppendBccFull(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset, IntPtr nickName, int nickNameLen, int nickNameCharset);
        public delegate void TMailerCoreCallbacks_SetFrom(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset);
        public delegate void TMailerCoreCallbacks_SetReplyTo(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset);
        public delegate void TMailerCoreCallbacks_AppendTo(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset);
        public delegate void TMailerCoreCallbacks_AppendCc(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset);
        public delegate void TMailerCoreCallbacks_AppendBcc(IntPtr receiptMailObj, IntPtr addrSpec, int addrSpecLen, int addrSpecCharset);
        public delegate void TMailerCoreCallbacks_SetInvalidField(IntPtr mailObj, bool inValid);
        public delegate int TMailerCoreCallbacks_GetSettingAttachReceiveMaxSizeByMediaType(int mediaType);
        public delegate bool TMailerCoreCallbacks_SetMdbMailAttachmentReceived(int msgId, int index, IntPtr deviceName, int deviceNameLen, int size);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailAttachmentContentID(int msgId, int index, IntPtr outContentIdLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailAttachmentDfFileName(int msgId, int index, IntPtr outDeviceFileNameLen);
        public delegate int MailerCoreCallbacks_GetMdbMailAttachmentEncoding(int msgId, int index);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailAttachmentLocation(int msgId, int index, IntPtr outLocationLen);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailAttachmentName(int msgId, int index, IntPtr outFileNameLen);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsAttachmentDataCandidateForInData(int msgId, int index);
        public delegate int TMailerCoreCallbacks_GetMdbMailAttachmentSourceSize(int msgId, int index);
        public delegate int TMailerCoreCallbacks_SetMdbMailIsRemovedFromServer(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailIsAttachmentDataExisting(int msgId, int index);
        public delegate int TMailerCoreCallbacks_GetMdbMailCanSaveAttachment(int msgId, int index);
        public delegate int TMailerCoreCallbacks_SetMdbMailAttachmentDataReceived(int msgId, int index, IntPtr attachmentData, int attachmentDataSize);
        public delegate int TMailerCoreCallbacks_SetMdbMailAttachmentTooBig(int msgId, int index, int size);
        public delegate int TMailerCoreCallbacks_GetInlineAttachmentReceiveSourceMaxSize();
        public delegate IntPtr TMailerCoreCallbacks_HtmlToPlain(IntPtr html, int htmlLen, IntPtr outPlainLen);
        public delegate int TMailerCoreCallbacks_GetMdbMailAttachmentDataSize(int msgId, int index);
        public delegate int TMailerCoreCallbacks_GetMdbMailAttachmentEstimateSize(int msgId, int index);
        public delegate IntPtr TMailerCoreCallbacks_GetMdbMailAttachmentData(int msgId, int index, IntPtr outAttachDataLen);
        public delegate int TMailerCoreCallbacks_GetSettingAttachReceiveSourceMaxSizeByMediaType(int mediaType);
        public delegate int TMailerCoreCallbacks_GetMdbMailIsBodyReceived(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailIsRemovedFromServer(int msgId);
        public delegate int TMailerCoreCallbacks_WriteVMessage(IntPtr data, int length);
        public delegate int TMailerCoreCallbacks_GetMailArea(int msgId);
        public delegate int TMailerCoreCallbacks_GetMdbMailAttachmentMediaTypeByMsgId(int msgId, int index);
        public delegate int TMailerCoreCallbacks_GetMdbMailAttachmentMediaTypeByDeviceName(IntPtr deviceName, int deviceNameLen);
        public delegate bool TMailerCoreCallbacks_GetMdbMailIsRead(int msgId);
        /// <summary>
        /// The date-part delegates use nint for the output pointer where earlier ones use IntPtr;
        /// the two are interchangeable for marshalling.
        /// </summary>
        public delegate bool TMailerCoreCallbacks_GetWeekDay(int msgId, nint outPtr);
        public delegate bool TMailerCoreCallbacks_GetDay(int msgId, nint outPtr);
        public delegate bool TMailerCoreCallbacks_GetMonth(int msgId, nint outPtr);
        public delegate bool TMailerCoreCallbacks_GetYear(int msgId, nint outPtr);
        public delegate bool TMailerCoreCallbacks_GetHour(int msgId, nint outPtr);
        public delegate bool TMailerCoreCallbacks_GetMinute(int msgId, nint outPtr);
        public delegate bool TMailerCoreCallbacks_GetSecond(int msgId, nint outPtr);
        public delegate IntPtr TMailerCoreCallbacks_GetReplyToAddrSpec(int msgId, nint outPtr);
        public delegate IntPtr TMailerCoreCallbacks_GetFromName(int msgId, nint outPtr);
        public delegate IntPtr TMailerCoreCallbacks_GetToName(int msgId, int index, nint outPtr);
        public delegate IntPtr TMailerCoreCallbacks_GetCcName(int msgId, int index, nint outPtr);
        public delegate bool TMailerCoreCallbacks_IsSwfMail(int msgId);
        /// <summary>
        /// Takes a pointer that the engine passes back and hands it to MImap.
        /// </summary>
        public delegate void TMailerCoreCallbacks_ReleaseUnmanagedMemory(nint ptr);
        public delegate bool TMailerCoreCallbacks_GetIsNormalAttachmentDataExisting(int msgId, int index);
        public delegate int TMailerCoreCallbacks_GetTimeZoneOffset();
        public delegate void TMailerCoreCallbacks_setAttachmentOverCount();
        public delegate void TMailerCoreCallbacks_SeInvalidAddressExist();
        /// <summary>
        /// The order in which delegates are declared has no effect on layout; only the field order
        /// in TMailerCoreCallbacks does.
        /// </summary>
        public delegate bool TMailerCoreCallbacks_IsValidAddress(nint address, int length);
    }
}
