/*
 * Builds one row model for each non-inline attachment of a message and keeps each row's thumbnail,
 * label and loading flag in step with that attachment's receive state. CreateAttachmentItem starts
 * receiving every attachment that has not been received yet. It subscribes each row to the sync
 * behavior's loading observable for that attachment index and resolves the thumbnail on a
 * background task whenever a value arrives. When loading goes from true to false, the message is
 * first reloaded from the store and the attachment is looked up again by Url. Subscriptions belong
 * to each row's CompositeDisposable, and the callbacks check the disposed flag so that a disposed
 * row stops updating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using Reactive.Bindings.Extensions;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Common.Files;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.DataTemplateSelector;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Models.Attachments;
using BelriVo.Core.UI.Utility;
using Prism.Logging;
using Reactive.Bindings;
using Unity;
using Xamarin.Auth;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Models
{
    public class MailDetailItemModel : IDisposable
    {
        private const string LOG_TAG = "MailDetailItemModel";
        private const string ICON_DEFAULT_Thumbnail = "ic_thumb_attachment.png";
        private const string ICON_NOTRECIEVED_Thumbnail = "ic_thumb_notreceived_attachment.png";

        public MailDetailDataTemplateType DataTemplateType;

        // Model
        public IMessage Message { set; get; } = null;
        public IAccount Account { set; get; } = null;
        public IAttachment Attachment { get; set; } = null;
        public int AttachmentIndex { get; set; }

        CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Set once by Dispose(bool) and read by the subscription callback and by ResolveThumbnail,
        /// so work that arrives after disposal returns early.
        /// </summary>
        bool _disposed { set; get; } = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns at once; subscriptions are released only on the Dispose() path,
        /// not from the finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            _disposed = true;

            if (disposing)
            {
                _disposable.Dispose();
            }
        }

        ~MailDetailItemModel()
        {
            Dispose(false);
        }

        internal static List<MailDetailItemModel> CreateAttachmentItem(
            IMailDetailPageModel owner, CommonDataStore store, IAccount account, IMessage message)
        {
            ISyncBehavior behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            List<MailDetailItemModel> attachmentItems = new List<MailDetailItemModel>();
            // The index i is the attachment's position in message.Attachment, inline entries
            // included, and the sync behavior is keyed by it; for attachments [inline, pdf] the
            // single row gets AttachmentIndex 1.
            for (int i = 0; i < message.Attachment.Count(); i++)
            {
                IAttachment attachment = message.Attachment[i];
                // レンダリング用結果用ファイルを除いたファイルを比較
                if (AttachmentType.INLINE != attachment.Type)
                {
                    // 未受信の添付ファイルがあったら予めすべて受信しておく
                    if (!attachment.IsReceived)
                    {
                        // The call is not awaited, so the list is built without waiting for
                        // downloads to finish.
                        behavior.ReceiveAttachment(account, message, i);
                    }
                    var itemModel = new MailDetailItemModel();
                    itemModel.DataTemplateType = MailDetailDataTemplateType.ATTACHMENT;
                    itemModel.Account = account;
                    itemModel.Message = message;
                    itemModel.Attachment = attachment;
                    itemModel.AttachmentIndex = i;
                    itemModel.Label.Value = BelriVo.Core.UI.Utility.MessageUtility.GetDisplayAttachment(attachment);
                    // Without an owner IsDataLoading the cell keeps its default property;
                    // otherwise it is visible exactly while data is not loading.
                    itemModel.IsVisibleCell = owner.IsDataLoading?.Inverse().ToReactiveProperty() ?? itemModel.IsVisibleCell;

                    attachmentItems.Add(itemModel);

                    // Each emission is the current loading flag for this index; the row keeps the
                    // previous value so it can detect the end of a load.
                    behavior.GetAttachmentObservable(message, i).Subscribe(loading =>
                    {
                        if (itemModel._disposed)
                            return;

                        // True only on a true→false transition; for example, a previous value of
                        // true and a new value of false means loading just stopped.
                        var changeDone = itemModel.AttachmentLoading.Value && !loading;
                        itemModel.AttachmentLoading.Value = loading;
                        if (changeDone)
                        {
                            // ロード中から一時停止状態に切り替わったので、再度データを取得して読み込み済みフラグをチェックする
                            Task.Run(async () =>
                            {
                                await store.ReloadMessage(account, new[] { message });
                                // The reloaded message may carry new attachment objects, so the
                                // row's Attachment is found again by matching Url.
                                itemModel.Attachment = message.Attachment.FirstOrDefault(a => a.Url == attachment.Url);
                                await itemModel.ResolveThumbnail(itemModel.Attachment);
                            });
                        }
                        else
                        {
                            // On any other emission, the thumbnail is resolved from the attachment
                            // captured when the row was built.
                            Task.Run(() => itemModel.ResolveThumbnail(attachment));
                        }
                    }).AddTo(itemModel._disposable);
                }
            }
            return attachmentItems;
        }

        /// <summary>
        /// Hands the current Attachment to the selected-attachment provider; a
        /// FileNotFoundException is only logged, and any other exception reaches the caller.
        /// </summary>
        public async Task OpenAttachment()
        {
            var provider = DependencyManager.Instance.Container.Resolve<ISelectedAttachmentProvider>();
            try
            {
                await provider.Provide(this.Attachment);
            }
            catch (System.IO.FileNotFoundException e)
            {
                Logging.Logging.Error(LOG_TAG, "OpenAttachment()", e);
            }
        }

        public async Task ReceiveAttachment()
        {
            ISyncBehavior behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            // Reads just the current loading value; the receive starts only when no load is in
            // progress for this index.
            if (!await behavior.GetAttachmentObservable(this.Message, this.AttachmentIndex).FirstAsync())
            {
                await behavior.ReceiveAttachment(this.Account, this.Message, this.AttachmentIndex);
            }
        }

        /// <summary>
        /// 添付ファイルを保存
        /// </summary>
        /// <returns>ファイル保存結果</returns>
        public async Task<bool> SaveAttachment()
        {
            // IFileUtil
            var fileUtil = DependencyManager.Instance.Container.Resolve<IFileUtil>();
            var storageUtil = DependencyManager.Instance.Container.Resolve<IStorageUtil>();

            // 添付ファイルが保存されているパスを取得する
            string path = await Attachment.GetFilePath(false);
            // Returns false when the stored path is null or whitespace, or when saving throws,
            // because every exception is swallowed.
            var fileName = AttachmentFileExtension.GetFileNameForShare(Attachment);
            var result = false;
            if (!string.IsNullOrWhiteSpace(path))
            {
                // 添付ファイル保存
                try
                {
                    result = await storageUtil.SaveToDownloadDirectory(
                        sourcePath: path,
                        fileName: fileName,
                        mimeType: Attachment.MimeType,
                        sourceSize: (ulong?)Attachment.SourceSize);
                }
                catch (Exception)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Not-received attachments get the not-received icon and return without touching the
        /// label. Received image attachments use their local file path as the thumbnail and read
        /// the rotation from that file. Anything else gets the default icon.
        /// </summary>
        internal async Task ResolveThumbnail(IAttachment attachment)
        {
            if (_disposed)
                return;
            if (!attachment.IsReceived)
            {
                Thumbnail.Value = ICON_NOTRECIEVED_Thumbnail;
                return;
            }

            // The top-level MIME type is lowercased, so "Image" matches as well.
            if ("image".Equals(attachment.GetTopLevelTypeFromMimeType().ToLower()))
            {
                try
                {
                    Thumbnail.Value = await attachment.GetFilePath(false);
                    Rotation.Value = ImageUtility.GetImageRotation(Thumbnail.Value);
                }
                catch (System.IO.FileNotFoundException e)
                {
                    // A missing image file falls back to the default icon, and the label is still
                    // refreshed afterwards.
                    Thumbnail.Value = ICON_DEFAULT_Thumbnail;
                    Logging.Logging.Error(LOG_TAG, "ResolveAttachmentImage()", e);
                }
            }
            else
            {
                Thumbnail.Value = ICON_DEFAULT_Thumbnail;
            }
            Label.Value = BelriVo.Core.UI.Utility.MessageUtility.GetDisplayAttachment(attachment);
        }

        public void SetErrorThumbnail()
        {
            Thumbnail.Value = ICON_DEFAULT_Thumbnail;
        }

        /// <summary>
        /// 添付ファイル受信済みかどうかを取得
        /// </summary>
        /// <returns>true:受信済み/false:未受信</returns>
        public bool IsAttachmentReceived()
        {
            // Reflects whichever Attachment the row currently holds, which the subscription
            // replaces after a reload.
            return Attachment.IsReceived;
        }

        // UI
        public ReactiveProperty<string> Label = new ReactiveProperty<string>();
        /// <summary>
        /// Holds either an icon file name or a local image path, depending on ResolveThumbnail.
        /// </summary>
        public ReactiveProperty<string> Thumbnail { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> IsVisibleCell = new ReactiveProperty<bool>();
        public ReactiveProperty<bool> AttachmentLoading = new ReactiveProperty<bool>();
        /// <summary>
        /// Only set for image thumbnails; other rows keep their last value.
        /// </summary>
        public ReactiveProperty<int> Rotation { get; set; } = new ReactiveProperty<int>();
    }
}
