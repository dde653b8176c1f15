/*
 * Wraps one mail attachment as an item on the compose screen, holding its label, thumbnail path,
 * rotation and loading flag, and passes provide and delete requests to its composer through a weak
 * reference. Static factories build items from attachment holders; the data-store overload skips
 * inline attachments, numbers the rest in order and subscribes each item to the sync behavior's
 * loading observable. When that observable reports a finished load, the item reloads the message,
 * rebinds its attachment by URL, resolves its thumbnail again and asks the composer to refresh its
 * selectable state. ReceiveAllAttachment walks a list of attachments by position and starts a
 * receive for each one that is neither received nor loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Utility;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

namespace BelriVo.Core.UI.Models
{
    public class ComposeItemModel : IDisposable
    {
        private const string LogTag = "ComposeItemModel";
        private const string DefaultThumbnail = "ic_thumb_attachment.png";
        private const string ICON_NOTRECIEVED_Thumbnail = "ic_thumb_notreceived_attachment.png";

        /// <summary>
        /// Weak reference, so the item does not keep the composer alive; each use checks for a null
        /// parent before calling it.
        /// </summary>
        private WeakReference<IMailComposerModel> _parent;
        /// <summary>
        /// Set by Dispose(bool) and read by the loading subscription, which ignores values once the
        /// item is disposed.
        /// </summary>
        private bool _disposed { get; set; }

        public ReactiveProperty<int> Rotation { get; set; } = new ReactiveProperty<int>();
        public string Label { get; set; }
        internal IAttachmentHolder Attachment { get; set; }
        /// <summary>
        /// Position among the non-inline attachments, counting from zero; passed with the message
        /// to GetAttachmentObservable to pick out this attachment.
        /// </summary>
        public int AttachmentIndex { get; set; }
        public ReactiveProperty<string> Thumbnail { get; } = new ReactiveProperty<string>();
        public IMessage Message { get; set; }
        public IAccount Account { get; set; }
        /// <summary>
        /// Holds the last value pushed by the loading observable, so the next value can be compared
        /// with it to detect a change from true to false.
        /// </summary>
        public ReactiveProperty<bool> AttachmentLoading = new ReactiveProperty<bool>();
        /// <summary>
        /// Collects the loading subscription added in LoadingAttachment.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();

        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="parent"></param>
        public ComposeItemModel(IMailComposerModel parent)
        {
            _parent = new WeakReference<IMailComposerModel>(parent);
        }

        private void updateFromSelectableState()
        {
            var parent = this._parent.Get(p => p);
            parent?.updateFromSelectableState();
        }

        /// <summary>
        /// Runs on a thread-pool task, so Thumbnail and Rotation are set off the caller's thread.
        /// </summary>
        internal Task ResolveThumbnail()
        {
            return Task.Run(async () =>
            {
                // There are three outcomes: an attachment not yet received gets the not-received
                // icon; a received image with a URL gets its absolute path and the rotation read
                // from that file; anything else gets the default icon.
                if (!Attachment.Attachment.IsReceived)
                {
                    this.Thumbnail.Value = ICON_NOTRECIEVED_Thumbnail;
                }
                else if ("image".Equals(Attachment.Attachment.GetTopLevelTypeFromMimeType().ToLower()) &&
                        this.Attachment.AttachmentBehavior.Url != null)
                {
                    // A missing file is logged and falls back to the default thumbnail instead of
                    // faulting the task.
                    try
                    {
                        this.Thumbnail.Value =
                            await AttachmentBehavior.GetAbsoluteFilePath(this.Attachment.AttachmentBehavior.Url, false);
                        // Rotation is only set on the image path; the other branches leave its
                        // previous value.
                        Rotation.Value = ImageUtility.GetImageRotation(Thumbnail.Value);

                    }
                    catch (System.IO.FileNotFoundException ex)
                    {
                        this.Thumbnail.Value = DefaultThumbnail;
                        Logging.Logging.Error(LogTag, "ResolveAttachmentImage()", ex);
                    }
                }
                else
                {
                    this.Thumbnail.Value = DefaultThumbnail;
                }
            });
        }

        /// <summary>
        /// Provides the attachment.
        /// </summary>
        /// <returns>The attachment.</returns>
        public async Task ProvideAttachmentAsync()
        {
            var parent = this._parent.Get(p => p);
            if (parent != null)
            {
                await parent.ProvideAttachmentAsync(this);
            }
        }

        /// <summary>
        /// Deletes the attachment.
        /// </summary>
        /// <returns>The attachment.</returns>
        public async Task DeleteAttachmentSelfAsync()
        {
            var parent = this._parent.Get(p => p);
            if (parent != null)
            {
                await parent.DeleteAttachmentAsync(this);
            }
        }

        /// <summary>
        /// Initializes the attachments.
        /// </summary>
        /// <returns>The attachments.</returns>
        /// <param name="parent">Parent.</param>
        /// <param name="attachments">Attachments.</param>
        public static List<ComposeItemModel> CreateAttachments(IMailComposerModel parent, IEnumerable<IAttachmentHolder> attachments) =>
                attachments.Select(a => CreateAttachment(parent, a)).ToList();

        /// <summary>
        /// Creates an attachment item for an item model.
        /// </summary>
        /// <returns>The attachment.</returns>
        /// <param name="parent">Parent.</param>
        /// <param name="attachment">Attachment.</param>
        public static ComposeItemModel CreateAttachment(IMailComposerModel parent, IAttachmentHolder attachment)
        {
            var composeItemModel = new ComposeItemModel(parent)
            {
                Attachment = attachment,
                Label = attachment.Attachment.GetDisplayAttachment(),
            };
            // The returned task is not awaited, so the item can be returned before its thumbnail
            // is set.
            composeItemModel.ResolveThumbnail();

            return composeItemModel;
        }
        /// <summary>
        /// Initializes the attachments
        /// </summary>
        /// <returns>The attachments.</returns>
        /// <param name="parent">Parent.</param>
        /// <param name="DataStore">Data Store.</param>
        /// <param name="attachments">Attachments.</param>
        /// <param name="account">Account.</param>
        /// <param name="message">Message.</param>
        public static async Task<List<ComposeItemModel>> CreateAttachments(IMailComposerModel parent, CommonDataStore DataStore, IEnumerable<IAttachmentHolder> attachments, IAccount account, IMessage message)
        {
            var items = new List<ComposeItemModel>();
            var index = 0;
            foreach (var attachment in attachments)
            {
                // Inline attachments get no item and do not advance index, so for the list [file,
                // inline, file] the two items get indexes 0 and 1.
                if (attachment.Attachment.Type != AttachmentType.INLINE)
                {
                    var composeItemModel = new ComposeItemModel(parent){
                        Account = account,
                        Message = message
                    };
                    composeItemModel.Attachment = attachment;
                    composeItemModel.AttachmentIndex = index;
                    composeItemModel.Label = attachment.Attachment.GetDisplayAttachment();
                    items.Add(composeItemModel);
                    // Awaited per item, so each subscription is in place before the next
                    // attachment is handled.
                    await LoadingAttachment(DataStore, composeItemModel);
                    index++;
                }
            }
            return items;
        }

        public static async Task LoadingAttachment(CommonDataStore DataStore, ComposeItemModel itemModel)
        {
            await Task.Run(() =>
            {
                // Each value from the observable reports whether this attachment is currently
                // loading.
                DependencyManager.Instance.Container.Resolve<ISyncBehavior>().GetAttachmentObservable(itemModel.Message, itemModel.AttachmentIndex).Subscribe(loading =>
                {
                    if (itemModel._disposed)
                    {
                        return;
                    }
                    // Only a change from true to false counts as completion; for example, true
                    // then false triggers the reload, while false then false just resolves the
                    // thumbnail again.
                    var loadingCompleted = itemModel.AttachmentLoading.Value && !loading;
                    itemModel.AttachmentLoading.Value = loading;
                    if (loadingCompleted)
                    {
                        // Oh, the message was read!
                        // Have to refresh the message, etc.
                        Task.Run(async () =>
                        {
                            await DataStore.ReloadMessage(itemModel.Account, new[] { itemModel.Message });
                            // Reloading the message can produce new attachment objects, so the
                            // holder is rebuilt from the reloaded attachment whose Url matches the
                            // current one.
                            itemModel.Attachment = SavedAttachmentHolder.NewAttachmentHolder(
                                itemModel.Message.Attachment.FirstOrDefault(c => c.Url == itemModel.Attachment.Attachment.Url));
                            await itemModel.ResolveThumbnail();
                            // Called after the thumbnail is resolved, so the composer refreshes
                            // with the rebuilt attachment.
                            itemModel.updateFromSelectableState();
                        });
                    }
                    else
                    {
                        Task.Run(() => itemModel.ResolveThumbnail());
                    }
                }).AddTo(itemModel._disposable);
            });
            
        }
        
        /// <summary>
        /// index advances for every attachment, received ones included, so it tracks position in
        /// the list passed in.
        /// </summary>
        public static async Task ReceiveAllAttachment(IEnumerable<IAttachmentHolder> attachments, IAccount account, IMessage message)
        {
            var behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            var index = 0;
            foreach (var attachment in attachments)
            {
                if (attachment.Attachment.IsReceived)
                {
                    index++;
                    continue;
                }
                // Takes the first loading value only; a receive is started only when the
                // attachment is not already loading.
                var completion = await behavior.GetAttachmentObservable(message, index).FirstAsync();
                if (!completion)
                {
                    // StartNew with an async lambda returns the inner task wrapped in an outer
                    // one, so this await finishes once the receive has started rather than when it
                    // completes.
                    await Task.Factory.StartNew(async () => await behavior.ReceiveAttachment(account, message, index));
                }
                index++;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; once it is set, later calls return early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
        }

        /// <summary>
        /// The finalizer path calls Dispose(false), which likewise only sets the flag.
        /// </summary>
        ~ComposeItemModel()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        #endregion

    }
}
