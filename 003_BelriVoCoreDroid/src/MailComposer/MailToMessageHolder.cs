/*
 * Holds a ready-made message together with a body and attachment URIs, and hands them to the
 * composer through IComposerMessageHolder. The message and body come back as completed tasks
 * without touching the data store. Attachment files are read from the URIs only when
 * ExtractAttachments is called.
 */
using Android.Content;
using Android.Net;
using BelriVo.Core.DataStore;
using BelriVo.Core.Droid.Files;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.Common;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.MailComposer;

namespace BelriVo.Core.Droid.MailComposer
{
    /// <summary>
    /// LazyLoadで参照するデータを保持するためのクラス
    /// </summary>
    /// 「参照」期間だけ保持するためのクラス
    public class MailToMessageHolder : IComposerMessageHolder
    {
        public IMessage CachedMessage
        {
            [System.Security.SecuritySafeCritical]
            get => _message;
        }

        public long MessageId
        {
            [System.Security.SecuritySafeCritical]
            get => _message.MessageId;
        }

        private readonly IMessage _message;

        private readonly string _body;
        /// <summary>
        /// Filled by copying the constructor argument, so later changes to the caller's sequence do
        /// not reach this list.
        /// </summary>
        private readonly List<Uri> _attachmentUris = new List<Uri>();

        public MailToMessageHolder(
            IMessage message,
            string body,
            IEnumerable<Uri> attachmentUris)
        {
            _message = message;
            _body = body;
            _attachmentUris.AddRange(attachmentUris);
        }

        [System.Security.SecuritySafeCritical]
        public Task<IMessage> GetMessageAsync(CommonDataStore dataStore)
        {
            // The data store argument is ignored; the message given at construction is returned.
            return Task.FromResult(_message);
        }

        [System.Security.SecuritySafeCritical]
        public IEnumerable<FilePickResult> ExtractAttachments()
        {
            // Extraction runs synchronously on the calling thread, once per URI, with the
            // application context; each call extracts all files again.
            var fileExtractor = new FileExtractor(Android.App.Application.Context);
            var results = new List<FilePickResult>();
            foreach (var uri in _attachmentUris)
            {
                var extractResult = fileExtractor.ExtractFromUri(uri);
                results.Add(extractResult);
            }

            return results;
        }

        public virtual Task<string> GetBodyAsync()
        {
            return Task.FromResult(_body);
        }

        public Task<bool> HasAttachment()
        {
            // 添付ファイルの有無を返す
            return Task.FromResult(_attachmentUris.Count > 0);
        }
    }
}
