/*
 * Wraps an existing message summary as a snapshot whose Flag, Status and Read can be changed while
 * every other property stays read-only. The constructor reads each property of the given summary
 * once. Later edits to the three editable properties stay on this object and are not written back
 * to the source summary.
 */
using BelriVo.Core.DataStore;
using System;
using System.Collections.Generic;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// MessageSummaryを一時的にeditableにするEdtableMessageSummary
    ///
    /// 注意:
    /// 一時プロパティ用のクラスであり、継承して使用してはいけない
    ///
    /// </summary>
    public class EditableMailKitMessageSummary : IBelriVoMessageSummary
    {
        /// <summary>
        /// Messageにフラグが立っているかどうか
        /// </summary>
        public bool Flag { get; set; }

        /// <summary>
        /// メールのステータス
        /// </summary>
        public MessageStatus Status { get; set; }

        /// <summary>
        /// Messageが既読かどうか
        /// </summary>
        public bool Read { get; set; }

        /// <inheritdoc />
        public DateTimeOffset Date { get; }

        /// <inheritdoc />
        public DateTimeOffset? InternalDate { get; }

        /// <inheritdoc />
        public string Subject { get; }

        /// <inheritdoc />
        public IAddress From { get; }

        /// <inheritdoc />
        public IAddress ReplyTo { get; }

        /// <inheritdoc />
        public AddressList To { get; }

        /// <inheritdoc />
        public AddressList Cc { get; }

        /// <inheritdoc />
        public AddressList Bcc { get; }

        /// <inheritdoc />
        public string HeaderMessageId { get; }

        /// <inheritdoc />
        public string HeaderInReplyTo { get; }

        /// <inheritdoc />
        public IList<string> HeaderReferences { get; }

        /// <inheritdoc />
        public bool IsRemoved { get; }

        /// <inheritdoc />
        public long Uid { get; }

        /// <inheritdoc />
        public ContentType ContentType { get; }

        /// <inheritdoc />
        public IList<IBelriVoAttachment> Attachments { get; private set; }

        /// <inheritdoc />
        public object Native { get; }

        /// <summary>
        /// EditableMessageSummaryのインスタンスを作成する
        /// </summary>
        /// <param name="belriVoMessageSummary">MessageSummaryのインスタンス</param>
        public EditableMailKitMessageSummary(IBelriVoMessageSummary belriVoMessageSummary)
        {
            // Getter-only properties can be assigned only in the constructor, so these values are
            // fixed for the object's lifetime. Reassigning a property on the source summary
            // afterwards is not reflected here.
            Date = belriVoMessageSummary.Date;
            InternalDate = belriVoMessageSummary.InternalDate;
            Subject = belriVoMessageSummary.Subject;
            From = belriVoMessageSummary.From;
            ReplyTo = belriVoMessageSummary.ReplyTo;
            To = belriVoMessageSummary.To;
            Cc = belriVoMessageSummary.Cc;
            Bcc = belriVoMessageSummary.Bcc;
            HeaderMessageId = belriVoMessageSummary.HeaderMessageId;
            HeaderInReplyTo = belriVoMessageSummary.HeaderInReplyTo;
            // This stores the list reference the source returns; no copy is made here, so the list
            // object is shared with whatever the source handed out.
            HeaderReferences = belriVoMessageSummary.HeaderReferences;
            // The three editable values start from the source's state, and setting them later
            // changes only this object.
            Flag = belriVoMessageSummary.Flag;
            Status = belriVoMessageSummary.Status;
            Read = belriVoMessageSummary.Read;
            IsRemoved = belriVoMessageSummary.IsRemoved;
            Uid = belriVoMessageSummary.Uid;
            ContentType = belriVoMessageSummary.ContentType;
            // Attachments has a private setter, so after construction only code inside this class
            // can replace the list.
            Attachments = belriVoMessageSummary.Attachments;
            // Native keeps the same object reference that the source exposes.
            Native = belriVoMessageSummary.Native;
        }
    }
}
