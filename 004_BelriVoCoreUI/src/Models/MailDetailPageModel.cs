/*
 * Backs a mail detail page by loading one message and its account from the data store by id and
 * filling bindable reactive properties with display text, addresses, flag states, an HTML body for
 * a web view and a collection of attachment items. Initialize fixes the order: SetParameters loads
 * Message and Account, FetchItems fills the properties and renders the body, and
 * ReceiveInlineAttachment starts structure or inline attachment downloads. Only after that does
 * IsInitialized turn true and data store events get subscribed. Body and structure progress come
 * from sync-behaviour observables, and attachment list updates made from that background work go
 * through a task factory bound to the constructing synchronization context. Later UpdateMessages
 * events replace Message and redo the body or attachment items only where they differ, while
 * IsDataLoading folds the loading flags and inline-download count into one busy flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.CustomViews;
using BelriVo.Core.UI.DataTemplateSelector;
using BelriVo.Core.UI.Dependency;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models.MailGroup;
using BelriVo.Core.UI.Models.MailList;
using BelriVo.Core.UI.Models.MailListTabbed;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Plugin.NetStandardStorage.Abstractions.Types;
using Prism.Navigation;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;
using Xamarin.Forms;
using ContentType = BelriVo.Core.DataStore.ContentType;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    ///     MailDetailPageModel Interfaces.
    /// </summary>
    public partial class MailDetailPageModel : IMailDetailPageModel, IDisposable
    {
        private const string LogTag = "MailDetailPageModel";

        /// <summary>
        ///     DataStore.
        ///     Setter is used in UnitTest.
        /// </summary>
        internal CommonDataStore DataStore { get; set; }

        /// <summary>
        /// Set by SetParameters from the message's AccountId. FetchItems and the navigation helpers
        /// return early or give empty parameters while it is null, but ReceiveInlineAttachment
        /// reads it directly.
        /// </summary>
        public IAccount Account { get; internal set; }

        /// <summary>
        /// Each read builds a new ReactiveProperty mirroring IsLoading and registers it in
        /// _disposable. The constructor reads it once, as the first source of IsDataLoading.
        /// </summary>
        private ReactiveProperty<bool> IsLoadingForCombine => IsLoading.ToReactiveProperty().AddTo(_disposable);

        /// <summary>
        /// Null until SetFlagStatus receives a read state. UpdateFlagStatusOnDataStore sends the
        /// read flag only when it is not null.
        /// </summary>
        public bool? IsRead { get; set; }

        /// <summary>
        /// Also assigned by the constructor, and passed to every folder accessor built in
        /// GetMailListTabbedPageParameters.
        /// </summary>
        [Unity.Dependency]
        public IFolderDisplayResolver FolderDisplayResolver { get; set; }

        /// <summary>
        /// Message of Args
        /// </summary>
        public long MessageId { get; }

        /// <summary>
        ///     Message to show.
        /// </summary>
        public IMessage Message { get; internal set; }

        /// <summary>
        /// Used by FetchItems to resolve the sender's icon. The shorter constructors supply a
        /// NullProfileIconProvider.
        /// </summary>
        public IProfileIconProvider _iconProvider { get; }

        /// <summary>
        /// Set once by Dispose(bool). Background callbacks and HandleDataStoreEvent check it so
        /// they stop touching the model after teardown.
        /// </summary>
        private bool _disposed { get; set; }

        /// <summary>
        /// Owns the subscriptions, derived properties, DetailItems and CountdownEvents registered
        /// with AddTo, all released together in Dispose.
        /// </summary>
        private CompositeDisposable _disposable = new CompositeDisposable();
        /// <summary>
        /// Turns true at the end of Initialize. SetRead waits on it so the read flag is applied
        /// only after the message is loaded.
        /// </summary>
        internal ReactiveProperty<bool> IsInitialized { get; } = new ReactiveProperty<bool>(initialValue:false);

        /// <summary>
        /// Delivers data store events. It is subscribed at the end of Initialize and unsubscribed
        /// in Dispose.
        /// </summary>
        private DataStoreMessagingCenter _messagingCenter { get; } = new DataStoreMessagingCenter();

        /// <summary>
        /// Bound to the synchronization context current at construction, so tasks started through
        /// it run there. FromCurrentSynchronizationContext throws InvalidOperationException if the
        /// model is built where no context is present.
        /// </summary>
        private TaskFactory _taskFactory { get; } =
            new TaskFactory(TaskScheduler.FromCurrentSynchronizationContext());
    }


    /// <summary>
    ///     MailDetailPageModel class.
    /// </summary>
    public partial class MailDetailPageModel : IMailDetailPageModel
    {
        public ReactiveProperty<MessageKind> Kind { get; set; } = new ReactiveProperty<MessageKind>();

        public ReactiveProperty<ImageSource> ProfileIcon { get; set; } = new ReactiveProperty<ImageSource>();

        public ReactiveProperty<string> Subject { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> SimpleDate { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> FromDisplayName { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> From { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<IAddress> FromAddress { get; set; } = new ReactiveProperty<IAddress>();

        public ReactiveProperty<string> DestinationsName { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> To { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> Cc { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> Bcc { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> Date { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> StatusIcon { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> AttachmentIcon { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// A single entry for the sender, using FromDisplayName as its text.
        /// </summary>
        public ReactiveProperty<IEnumerable<AddressActionData>> AddressDetailFromActionData { get; set; } =
            new ReactiveProperty<IEnumerable<AddressActionData>>();

        /// <summary>
        /// The sender followed by every To, Cc and Bcc recipient, in that order.
        /// </summary>
        public ReactiveProperty<IEnumerable<AddressActionData>> AddressDetailActionData { get; set; } =
            new ReactiveProperty<IEnumerable<AddressActionData>>();

        public ReactiveCollection<MailDetailItemModel> DetailItems { get; set; } =
            new ReactiveCollection<MailDetailItemModel>();

        public ReactiveProperty<bool> IsAddressDetailVisible { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsAddressDetailCcVisible { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsAddressDetailBccVisible { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsBodyReceiving { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsBodyStructureReceiving { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Number of inline attachments currently downloading. ReceiveInlineAttachmentInternal
        /// raises and lowers it, and it feeds IsDataLoading.
        /// </summary>
        public ReactiveProperty<int> ReceivingInlineAttachmentCount { get; set; } = new ReactiveProperty<int>();

        public ReactiveProperty<bool> IsFlagged { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Whether data is reception 
        /// </summary>
        public ReactiveProperty<bool> IsDataLoading { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Replaced as a whole by LoadBodyAsync. Its raw body and attachments are what
        /// UpdateDetailDataTemplatesAsync compares incoming messages against.
        /// </summary>
        public ReactiveProperty<DetailMessageSource> WebViewSource { get; } =
            new ReactiveProperty<DetailMessageSource>();

        /// <summary>
        /// Set by LoadBodyAsync from the stored settings, just before WebViewSource.
        /// </summary>
        public ReactiveProperty<IMessageBodyWebViewSettings> WebViewSettings { get; } =
            new ReactiveProperty<IMessageBodyWebViewSettings>();

        public ReactiveProperty<bool> IsLoading { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Constructor with parameters.
        /// </summary>
        /// <param name="dataStore"></param>
        /// <param name="iconProvider"></param>
        /// <param name="folderDisplayResolver"></param>
        public MailDetailPageModel(long messageId, CommonDataStore dataStore, IProfileIconProvider iconProvider, IFolderDisplayResolver folderDisplayResolver)
        {
            // MessageId is fixed for the model's lifetime. SetParameters uses it to load the
            // message, and UpdateDetailAsync uses it to pick matching updates.
            MessageId = messageId;

            DataStore = dataStore;
            _iconProvider = iconProvider;
            FolderDisplayResolver = folderDisplayResolver;
            // DetailItems is registered for disposal alongside the subscriptions.
            DetailItems.AddTo(this._disposable);
            // Replaces the initial IsDataLoading with one derived from four sources. CombineLatest
            // needs a value from each, which the reactive properties supply on subscription.
            // Example: IsLoading false, both receiving flags false and a count of 0 give false.
            // One inline download in flight (count 1) gives true until it finishes.
            IsDataLoading = Observable.CombineLatest(IsLoadingForCombine, IsBodyReceiving, IsBodyStructureReceiving,
                ReceivingInlineAttachmentCount, (loading1, loading2, loading3, count) => loading1 || loading2 || loading3 || count > 0
            ).ToReactiveProperty().AddTo(_disposable);
        }

        /// <summary>
        /// Constructor with parameters.
        /// </summary>
        /// <param name="dataStore"></param>
        public MailDetailPageModel(long messageId, CommonDataStore dataStore) : this(messageId, dataStore, new NullProfileIconProvider(), new BelriVoFolderDisplayResolver())
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MailDetailPageModel(long messageId) :
            this(messageId, new CommonDataStore(), new NullProfileIconProvider(), new BelriVoFolderDisplayResolver())
        {
        }

        /// <summary>
        /// The icon is looked up by sender address. FetchItems calls this with the model's own
        /// provider.
        /// </summary>
        internal void ResolveProfileIcon(IMessage message, IProfileIconProvider provider)
        {
            ProfileIcon.Value = provider.GetImageSource(message.From);
        }

        /// <summary>
        /// Flips only the address detail panel. The Cc and Bcc visibility flags set in FetchItems
        /// stay as they are.
        /// </summary>
        public void ToggleAddressDetailVisiblity()
        {
            IsAddressDetailVisible.Value = !IsAddressDetailVisible.Value;
        }

        /// <summary>
        /// PropertyChanged event of DataStore.
        /// </summary>
        private void HandleDataStoreEvent(DataStoreEventValue e)
        {
            // Events arriving after disposal are ignored, so no reload starts on a torn-down
            // model.
            if (_disposed)
            {
                return;
            }

            // Only UpdateMessages is handled; other event types fall through without effect.
            switch (e.EventType)
            {
                case DataStoreEventType.UpdateMessages:
                {
#pragma warning disable 4014
                    // Started without awaiting so the messaging callback returns at once.
                    // UpdateDetailAsync itself ignores batches that lack this MessageId.
                    UpdateDetailAsync(e.Messages);
#pragma warning restore 4014
                }
                    break;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed because Dispose(true) has already done all the work.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // A second call returns here, so repeated disposal does nothing more.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            if (disposing)
            {
                // Unsubscribing first stops new update events from starting work while
                // subscriptions and items are being released.
                _messagingCenter.Unsubscribe(HandleDataStoreEvent);
                _disposable.Dispose();
                // Each detail item is disposed individually, in addition to the collection
                // registered in _disposable.
                foreach (var item in DetailItems)
                {
                    item.Dispose();
                }
            }
        }

        ~MailDetailPageModel()
        {
            // The finalizer only marks the model disposed and does not touch managed members.
            Dispose(false);
        }
    }

    #region Initialize

    public partial class MailDetailPageModel
    {
        /// <summary>
        /// Initialize this assumes access to the internal layer
        /// </summary>
        /// <returns></returns>
        public async Task Initialize()
        {
            System.Diagnostics.Debug.WriteLine(this.GetType().Name + "#Initialize");

            var watch = new Stopwatch();
            watch.Start();

            // SetParameters must finish first. FetchItems returns early without Message and
            // Account, and ReceiveInlineAttachment reads both directly.
            await SetParameters();

            await FetchItems();

            // Downloads start after the first body render, and each finished inline attachment
            // re-renders the body.
            ReceiveInlineAttachment();

            // Releases any SetRead that is waiting on initialization, before data store events are
            // delivered.
            IsInitialized.Value = true;
            // Subscribing last means update events cannot run against a half-loaded model.
            _messagingCenter.Subscribe(HandleDataStoreEvent);

            watch.Stop();
            System.Diagnostics.Debug.WriteLine(this.GetType().Name + "#Initialize:" + watch.ElapsedMilliseconds);
        }

        /// <summary>
        /// SetParameters
        /// </summary>
        /// <returns></returns>
        internal async Task SetParameters()
        {
            // Awaiting the observable yields its last value, the message for MessageId. The
            // account lookup uses that message's AccountId, so the message must be loaded first.
            Message = await DataStore.GetMessageRx(new[] {MessageId}).GetAwaiter();
            Account = await DataStore.GetAccountAsync(Message.AccountId);
        }
    }

    #endregion // Initialize

    #region FetchItems

    public partial class MailDetailPageModel
    {
        /// <summary>
        /// FetchItems
        /// </summary>
        /// <returns></returns>
        public async Task FetchItems()
        {
            // Without an account, store or message, nothing is filled and the body is not loaded.
            if (Account == null || DataStore == null || Message == null)
            {
                return;
            }

            // Seeds IsFlagged and IsRead from the stored message. The change result is ignored
            // because no store write is needed here.
            SetFlagStatus(Message.Flag, Message.Read);
            ResolveProfileIcon(Message, _iconProvider);
            Kind.Value = Message.MessageKind;
            Subject.Value = MessageUtility.GetDisplaySubject(Message);
            SimpleDate.Value = MessageUtility.GetDisplayDateForMailList(Message);
            FromDisplayName.Value = MessageUtility.GetDisplayNameFromAddress(Message.From);

            From.Value = MessageUtility.GetDisplayNameForMailDetail(Message.From);
            DestinationsName.Value = MessageUtility.GetMessageDisplayNameForDetailDestinations(Message);
            FromAddress.Value = Message.From;
            // Each recipient list becomes one line per address, and an empty list yields an empty
            // string.
            To.Value = CreateAllAddressDisplayText(Message.To);
            Cc.Value = CreateAllAddressDisplayText(Message.Cc);
            Bcc.Value = CreateAllAddressDisplayText(Message.Bcc);
            AddressDetailFromActionData.Value = new[] {CreateAddressActionData(Message.From, FromDisplayName.Value)};
            // Built lazily through Concat: the sender first, then the To, Cc and Bcc recipients.
            AddressDetailActionData.Value = new[] {CreateAddressActionData(Message.From)}.Concat(CreateAddressActionData(Message.To))
                .Concat(CreateAddressActionData(Message.Cc)).Concat(CreateAddressActionData(Message.Bcc));
            IsAddressDetailCcVisible.Value = Message.Cc.Any();
            IsAddressDetailBccVisible.Value = Message.Bcc.Any();
            Date.Value = MessageUtility.GetDisplayDateForMailDetail(Message);
            StatusIcon.Value = MessageUtility.GetMessageStatusIcon(Message);
            AttachmentIcon.Value = MessageUtility.GetAttachmentIcon(Message);

            // The body is rendered before the attachment items are rebuilt. With the default
            // argument, this may wait for the body to arrive from the server.
            await LoadBodyAsync();

            // Clearing and then adding leaves DetailItems holding only attachment items, in
            // CreateAttachmentItem order. UpdateAttachmentItem's index handling uses that layout.
            DetailItems.Clear();
            var attachmentItems = MailDetailItemModel.CreateAttachmentItem(this, DataStore, Account, Message);
            foreach (var item in attachmentItems)
            {
                DetailItems.Add(item);
            }
        }

        /// <summary>
        /// set read
        /// </summary>
        public void SetRead()
        {
            // IsInitialized replays its current value on subscription, so this runs at once if
            // initialization is already done and otherwise waits for true. Only a change of the
            // read state is written to the store.
            IsInitialized.Where(arg => arg).Subscribe(obj =>
            {
                var changed = SetFlagStatus(null, true);
                if (changed)
                {
                    UpdateFlagStatusOnDataStore();
                }
            });
        }

        string CreateAllAddressDisplayText(AddressList addresses)
        {
            // Example: two recipients give their detail names on two lines, separated by a single
            // newline.
            var results = addresses.Select(MessageUtility.GetDisplayNameForMailDetail);
            return String.Join("\n", results);
        }

        IEnumerable<AddressActionData> CreateAddressActionData(AddressList addresses)
        {
            // A lazy projection. Each address goes through the single-address overload without a
            // display text override.
            return addresses.Select(arg => CreateAddressActionData(arg));
        }

        AddressActionData CreateAddressActionData(IAddress address, string displayText = null)
        {
            // Address stays null unless "mailto:" plus the address forms a well-formed absolute
            // URI. A null address, or one containing an unescaped space, still gets display text
            // but no actionable address.
            IAddress addressActionableValue = null;
            if (address != null &&
                Uri.IsWellFormedUriString("mailto:" + address.Address, UriKind.Absolute))
            {
                addressActionableValue = address;
            }

            // An explicit display text wins unless it is null or empty. Otherwise the detail
            // display name of the address is used.
            return new AddressActionData
            {
                DisplayText = string.IsNullOrEmpty(displayText) ? MessageUtility.GetDisplayNameForMailDetail(address) : displayText,
                Address = addressActionableValue
            };
        }
    }

    #endregion // FetchItems

    #region body

    public partial class MailDetailPageModel
    {
        /// <summary>
        /// Holds one message body with its content type and an optional error notice, and turns
        /// them into the HTML page handed to the web view.
        /// </summary>
        internal class BodyData
        {
            internal string BodyText { get; }
            internal ContentType ContentType { get; }
            internal string BodyErrorMessage { get; }

            internal const string ViewPort =
                "<meta name=\"viewport\" content=\"width=device-width\" />";

            /// <summary>
            /// Opens the page with its own viewport tag, a pre-wrapping style and a zero-height
            /// spacer div. FooterPadding adds the matching spacer and closes the document.
            /// </summary>
            internal const string HeaderPadding =
                "<html><head>" +
                "<meta name=\"viewport\" content=\"width=device-width\" />" +
                "<style type=\"text/css\"><!-- pre { white-space: pre-wrap; word-break: break-all; word-wrap: break-word; } --></style>" +
                "</head><body>" + "<div id=\"detail_body_header_padding_div\" class=\"spacer\" style=\"height: 0px;\"></div>";

            internal const string FooterPadding =
                "<div id=\"detail_body_footer_padding_div\" class=\"spacer\" style=\"height: 0px;\"></div>" + "</body></html>";

            /// <summary>
            /// Wraps converted plain text so long words break inside the view.
            /// </summary>
            internal const string WordBreakDivStart =
                "<div style=\"word-break: break-all; word-wrap: break-word;\">";

            internal const string WordBreakDivEnd =
                "</div>";

            internal const string PreTagBreakStyle =
                "<style type=\"text/css\"><!-- pre { white-space: pre-wrap; word-break: break-all; word-wrap: break-word; } --></style>";

            internal BodyData(string bodyText, ContentType contentType, string bodyErrorMessage)
            {
                BodyText = bodyText;
                ContentType = contentType;
                BodyErrorMessage = bodyErrorMessage;
            }

            internal string GetHtmlData()
            {
                var watch = new Stopwatch();
                watch.Start();

                // The error notice goes through the same plain-text-to-HTML conversion as plain
                // bodies.
                string bodyErrorMessageString = "";
                if (!string.IsNullOrEmpty(BodyErrorMessage))
                {
                    bodyErrorMessageString =
                        DependencyManager.Instance.Container.Resolve<IHtmlUtil>()
                            .ConvertPlainTextToHtmlWithLinkify(BodyErrorMessage);
                }

                string bodyDataString = "";
                if (!string.IsNullOrEmpty(BodyText))
                {
                    // HTML bodies are inserted as they are, except that viewport meta tags are
                    // removed so the page keeps only the one from HeaderPadding. The pattern
                    // matches tags starting exactly with meta name="viewport" whose attributes
                    // contain no '/' or '>' before an optional closing slash. Every other content
                    // type is treated as plain text.
                    if (ContentType == ContentType.TEXT_HTML)
                    {
                        // If original document has viewport information, there is an error in rendering. 
                        // So deleting it.
                        // {x-apple-data-detectors:telで発生
                        bodyDataString = Regex.Replace(BodyText, "<meta name=\"viewport\"[^/>]+/?>", "");
                    }
                    else
                    {
                        // Example: plain text is converted to HTML and emitted as
                        // WordBreakDivStart, then the converted text, then the closing div.
                        bodyDataString =
                            WordBreakDivStart +
                            DependencyManager.Instance.Container.Resolve<IHtmlUtil>()
                                .ConvertPlainTextToHtmlWithLinkify(BodyText) +
                            WordBreakDivEnd;
                    }
                }

                // Padding is required to display contents that overlap the header.
                // It is always set to 0px so that the height of WebView is not 0.
                string htmlData =
                    HeaderPadding +
                    bodyDataString +
                    bodyErrorMessageString +
                    FooterPadding;

                watch.Stop();
                // The page is HeaderPadding, the body, the error notice and FooterPadding in that
                // order. With an empty body and no error, it is just the two paddings.
                return htmlData;
            }

            internal static async Task<Tuple<BodyData, AttachmentList>> FromMessage(IMessage message)
            {
                string bodyErrorMessage;
                // The notice follows a fixed priority: a missing body on an undownloaded or error
                // message, then a broken body, then a broken tail, and otherwise no notice.
                if ((message.MessageKind == MessageKind.Undownloaded
                     || message.MessageKind == MessageKind.Error)
                    && !message.IsBodyReceived)
                {
                    // A message removed on the server gets the removed notice instead of the
                    // not-received one.
                    if (message.IsRemoved)
                    {
                        bodyErrorMessage = AppResources.MailDetailIsRemovedOnServer;
                    }
                    else
                    {
                        // SyncServiceの責務なので本来ここに値は来ない
                        bodyErrorMessage = AppResources.MailDetailNotBodyRecived;
                    }
                }
                else if (message.IsBodyBroken)
                {
                    bodyErrorMessage = AppResources.MailDetailBodyBroken;
                }
                else if (message.IsBodyBrokenTail)
                {
                    bodyErrorMessage = AppResources.MailDetailBodyBrokenTail;
                }
                else
                {
                    bodyErrorMessage = null;
                }

                // The body is read in every case, so any notice is shown together with whatever
                // body text exists.
                var bodyDatastring = await message.GetBodyDataAsync();
                var bodyType = message.ContentType;
                // The attachment list returned is the one on the message that was read.
                return Tuple.Create(new BodyData(bodyDatastring, bodyType, bodyErrorMessage), message.Attachment);
            }
        }

        /// <summary>
        /// With fetchFromServer false, the body is rendered from the stored message. With true, it
        /// goes through GetMessageBodyAsync, which may wait for sync to deliver the body.
        /// </summary>
        public async Task LoadBodyAsync(bool fetchFromServer = true)
        {
            var watch = new Stopwatch();
            watch.Start();

            // Attachment data is captured from Message before any await, so it reflects the
            // message as it was when loading began.
            var attachmentList = new List<AttachmentData>();
            foreach (var attachment in Message.Attachment)
            {
                attachmentList.Add(attachment.ToAttachmentData());
            }

            Tuple<BodyData, AttachmentList> bodyData;
            if (!fetchFromServer)
            {
                bodyData = await BodyData.FromMessage(Message);
            }
            else
            {
                bodyData = await GetMessageBodyAsync();
            }

            // A null result, as when GetMessageBodyAsync ends without a received body, leaves the
            // current web view content unchanged.
            if (bodyData == null)
            {
                return;
            }

            var body = bodyData.Item1.GetHtmlData();

            watch.Stop();
            System.Diagnostics.Debug.WriteLine("MailDetailPageModel#Load:" + watch.ElapsedMilliseconds);

            var settings = await DataStore.GetSettingsDataAsync();
            // Network resources are blocked whenever the setting to load external images is off.
            WebViewSettings.Value = new MessageBodyWebViewSettings
            {
                IsBlockNetworkResources = !settings.IsLoadExternalImage // 外部ネットワークにアクセスするか？
            };
            // Both the rendered HTML and the raw body text are passed. The captured attachments
            // are used unless none were found, in which case the list from the body data is used.
            WebViewSource.Value = new DetailMessageSource
            (
                null,
                body,
                bodyData.Item1.BodyText,
                "text/html",
                "UTF-8",
                attachmentList.IsEmpty() ? bodyData.Item2 : new AttachmentList(attachmentList)
            );
        }

        /// <summary>
        /// Get Message body.
        /// </summary>
        /// <returns></returns>
        internal async Task<Tuple<BodyData, AttachmentList>> GetMessageBodyAsync()
        {
            // A single-count event: the observable callback signals it once, and the waiting task
            // below returns when it does.
            var ev = new CountdownEvent(1).AddTo(this._disposable);
            Tuple<BodyData, AttachmentList> result = null;
            // Removed messages are not fetched. The stored content with the removed notice is
            // returned immediately.
            if (Message.IsRemoved)
            {
                return await BodyData.FromMessage(Message);
            }
            var behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            // Each notification reports whether the body is currently being received.
            behavior.GetBodyLoadingObservable(Message)
                .Subscribe(async receiving =>
                {
                    // subscribeはどのスレッドから来るか不明なので
                    // thisに依存しているメソッドは明示的にハンドルする必要あり(selfを使わないと死ぬ)
                    // unityなど一部のライブラリは直接selfを指定すると問題がおきる
                    var self = this;
                    if (self._disposed)
                    {
                        return;
                    }

                    // True on the step from receiving to not receiving, so the message is reloaded
                    // from the store before it is read below.
                    bool firstLoading = self.IsBodyReceiving.Value && !receiving;
                    self.IsBodyReceiving.Value = receiving;
                    if(firstLoading)
                    {
                        var messages = new IMessage[] {self.Message};
                        await self.DataStore.ReloadMessage(self.Account, messages);
                    }

                    // While receiving continues, the callback waits for a later notification.
                    if (receiving)
                    {
                        return;
                    }

                    // Runs only while the event is still unsignalled. A stored body is read into
                    // result; otherwise a body request is issued for the message's folder and
                    // result stays null.
                    if (ev.CurrentCount == 1)
                    {
                        if (self.Message.IsBodyReceived)
                        {
                            result = await BodyData.FromMessage(self.Message);
                        }
                        else
                        {
                            var folders = await self.DataStore.GetFolderListAsync(self.Account);
                            var folder = folders?.FirstOrDefault(arg => arg.FolderId == self.Message.FolderId);
                            if (folder != null)
                            {
                                // If the folder is not found in the account's list, no request is
                                // made.
                                behavior.GetMessageBody(self.Account, folder, self.Message, null);
                            }
                        }
                    }

                    // The first non-receiving notification releases the waiter, with or without a
                    // result. Because the handler is async, the signal comes only after the reload
                    // and the body read have finished.
                    if (ev.CurrentCount == 1)
                    {
                        if (self._disposed)
                        {
                            return;
                        }

                        ev.Signal();
                    }
                }).AddTo(_disposable);

            // The blocking Wait runs on a pool thread so the awaiting caller is not blocked. If
            // the result is null, a later UpdateMessages event with a differing body leads to
            // LoadBodyAsync again.
            await Task.Run(() => ev.Wait());
            return result;
        }
        public async Task UpdateDetailAsync(IList<IMessage> messages)
        {
            // Messages with other ids are ignored.
            var mes = messages.FirstOrDefault(msg => msg.MessageId == MessageId);
            if (mes == null)
            {
                return;
            }
            // Message is replaced before the checks, so a body load they start reads the updated message
            // (the old one may not yet hold the body just received).
            var current = Message;
            Message = mes;
#pragma warning disable 4014
            // The comparison and reload run on a pool thread and are awaited. Attachment list
            // changes inside them go back through _taskFactory.
            await Task.Run(async () => { await CheckUpdateDetailItemAsync(current, mes); });
#pragma warning restore 4014
        }

        /// <summary>
        /// Body and attachments are reconciled first. The flag and read state are then taken from
        /// the new message without writing to the store.
        /// </summary>
        private async Task CheckUpdateDetailItemAsync(IMessage currentMessage, IMessage newMessage)
        {
            await UpdateDetailDataTemplatesAsync(currentMessage, newMessage);
            SetFlagStatus(newMessage.Flag, newMessage.Read);
        }

        private async Task UpdateDetailDataTemplatesAsync(IMessage currentMessage, IMessage newMessage)
        {
            // The new body is compared with the raw text currently shown. A difference reloads the
            // body, which reads the already replaced Message.
            if (!await UpdatedMessageChecker.EqualsBody(newMessage, WebViewSource.Value?.RawData))
            {
                await LoadBodyAsync();
            }

            // Attachments are compared with those in the current web view source. A difference
            // rebuilds the attachment items on the constructing context.
            if (!UpdatedMessageChecker.EqualsAttachement(newMessage.Attachment, WebViewSource.Value?.RawAttachments))
            {
                await _taskFactory.StartNew(() => { UpdateAttachmentItem(newMessage); });
            }
        }

        /// <summary>
        /// Reconciles attachment items by URL instead of rebuilding them. Example: with old URLs a
        /// and b and new URLs b and c, c is appended, b is replaced only if its received state
        /// changed, and a is removed and disposed.
        /// </summary>
        private void UpdateAttachmentItem(IMessage newMessage)
        {
            AttachmentIcon.Value = MessageUtility.GetAttachmentIcon(newMessage);
            var addedItems = MailDetailItemModel.CreateAttachmentItem(this, DataStore, Account, newMessage);

            var oldItems = DetailItems.Where(arg => arg.DataTemplateType == MailDetailDataTemplateType.ATTACHMENT).ToList();

            // With no attachments left, every old attachment item is removed and disposed.
            if (addedItems.Count() < 1)
            {
                foreach (var attachmentItem in oldItems)
                {
                    DetailItems.Remove(attachmentItem);
                    attachmentItem.Dispose();
                }

                return;
            }

            var newUrlList = addedItems.Select(arg => arg.Attachment.Url).ToList();
            var oldUrlList = oldItems.Select(arg => arg.Attachment.Url).ToList();
            // 増えた
            var addUrlList = newUrlList.Except(oldUrlList).ToList();
            // 状態が変わっている
            var modifyUrlList = newUrlList.Intersect(oldUrlList).ToList();
            // 消えた
            var removeUrlList = oldUrlList.Except(newUrlList).ToList();

            // A new item whose URL already existed and whose state did not change is not added.
            foreach (var newItem in addedItems)
            {
                var urlFlag = addUrlList.FirstOrDefault(arg => arg.Equals(newItem.Attachment.Url));
                if (urlFlag != null)
                {
                    DetailItems.Add(newItem);
                    continue;
                }

                var modifyFlag = modifyUrlList.FirstOrDefault(arg => arg.Equals(newItem.Attachment.Url));
                if (modifyFlag != null)
                {
                    // statusが違ったら更新
                    var oldItem =
                        oldItems.Select((oldAttachmentItem, index) => new
                            {
                                attachment = oldAttachmentItem.Attachment, index
                            })
                            .FirstOrDefault(arg => arg.attachment.Url == newItem.Attachment.Url);
                    // index is the position within oldItems and is used directly as the position
                    // in DetailItems. That lines up while DetailItems holds attachment items in
                    // the order FetchItems added them. The replaced old item is disposed after the
                    // swap.
                    if (oldItem?.attachment.IsReceived != newItem.Attachment.IsReceived)
                    {
                        DetailItems[oldItem.index] = newItem;
                        oldItems[oldItem.index].Dispose();
                    }

                    continue;
                }
            }

            // Leftover old URLs are removed by URL lookup. When no item matches, Remove has
            // nothing to remove and the null-conditional skips disposal.
            foreach (var removeUrl in removeUrlList)
            {
                var oldItem = DetailItems.FirstOrDefault(arg => removeUrl.Equals(arg.Attachment.Url));
                DetailItems.Remove(oldItem);
                oldItem?.Dispose();
            }
        }
    }

    #endregion // body

    #region Navigation

    /// <summary>
    ///     Navigation.
    /// </summary>
    public partial class MailDetailPageModel
    {
        /// <summary>
        /// Get NavigationParameters to pass to mail composer.
        /// </summary>
        /// <returns></returns>
        public NavigationParameters GetMailComposerParameters(MailComposerType type)
        {
            // Without an account, or for the Unknown type, empty parameters are returned.
            if (Account == null || type == MailComposerType.Unknown)
            {
                return new NavigationParameters();
            }

            // The composer receives the message by id through a holder, not the loaded Message.
            return new NavigationParameters().SetAccount(Account)
                .SetMailComposerMessageHolder(new ComposerMessageHolder(MessageId))
                .SetMailComposerType(type);
        }

        /// <summary>
        /// Gets NavigationParameters required to navigate to MailListTabbed
        /// </summary>
        /// <returns></returns>
        public NavigationParameters GetMailListTabbedPageParameters()
        {
            var parameters = new NavigationParameters();
            if (DataStore == null || Account == null || Message == null)
            {
                return parameters;
            }

            // The folder is the one matching the message's FolderId, taken from the account's
            // folder list through TaskUtil.GetResult. It is null if none matches, and that null is
            // passed on to the folder parameter and every accessor.
            IFolder folder = TaskUtil.GetResult(() => DataStore.GetFolderListAsync(Account))
                .FirstOrDefault(arg => arg.FolderId == Message.FolderId);

            var mailListPageModelAccessor = new FolderMailListPageModelAccessor(Account, folder, FolderDisplayResolver);
            parameters.SetMailListPageModelAccessor(mailListPageModelAccessor);

            var mailGroupPageModelAccessor = new FolderMailGroupPageModelAccessor(Account, folder, FolderDisplayResolver);
            parameters.SetMailGroupPageModelAccessor(mailGroupPageModelAccessor);

            parameters.SetFolder(folder);
            parameters.SetMailListTabbedPageModelAccessor(
                new DefaultMailListTabbedPageModelAccessor(Account, folder, FolderDisplayResolver));

            return parameters;
        }
    }

    #endregion // Navigation

    #region command

    /// <summary>
    /// コマンド周りをまとめる用
    /// </summary>
    public partial class MailDetailPageModel
    {
        /// <summary>
        /// The standard edition has no junk report.
        /// </summary>
        public virtual bool CanReportJunkMessage()
        {
            return false;
        }

        /// <summary>
        /// Subclasses override both junk members together. Callers check CanReportJunkMessage
        /// first, since this base version throws NotSupportedException.
        /// </summary>
        public virtual void ReportJunkMessage()
        {
            throw new NotSupportedException("標準版ではサポートしない。");
        }

        /// <summary>
        /// Determine whether message can be saved.
        /// </summary>
        /// <returns>True if message can be saved.</returns>
        public bool CanSaveMail()
        {
            // Read once into a local so the null check and the save check see the same message,
            // even if an update replaces Message meanwhile.
            var message = Message;
            return message != null && MessageUtility.CanSaveMessage(message);
        }

        /// <summary>
        /// Save message as draft.
        /// </summary>
        /// <returns>Created message.</returns>
        public async Task<IList<IMessage>> SaveMailAsync()
        {
            // Returns null when the account has no Drafts folder. The message is read again from
            // the store by MessageId and copied, so the draft comes from stored data rather than
            // the Message in memory.
            var folders = await DataStore.GetFolderListAsync(Account);
            var draftFolder = folders.FirstOrDefault(arg => arg.FolderType == FolderType.Drafts);
            if (draftFolder != null)
            {
                // ToEnumerable waits on the observable while the list is built.
                var currentMessages = DataStore.GetMessageRx(new long[] { MessageId }).ToEnumerable().ToList();
                return await DataStore.CopyMessageAsync(Account, currentMessages, draftFolder);
            }

            return null;
        }

        /// <summary>
        /// set flag status
        /// </summary>
        /// <param name="newFlagStatus"></param>
        /// <param name="newReadStatus"></param>
        /// <returns></returns>
        public bool SetFlagStatus(bool? newFlagStatus, bool? newReadStatus)
        {
            // A null argument leaves that state unchanged, and the result is true if either state
            // changed. Example: with IsFlagged false and IsRead null, SetFlagStatus(null, true)
            // sets IsRead to true and returns true. Calling it again returns false.
            var hasChanged = false;
            if (newFlagStatus != null && IsFlagged.Value != newFlagStatus)
            {
                IsFlagged.Value = (bool) newFlagStatus;
                hasChanged = true;
            }

            if (newReadStatus != null && IsRead != newReadStatus)
            {
                IsRead = newReadStatus;
                hasChanged = true;
            }

            return hasChanged;
        }

        public void UpdateFlagStatusOnDataStore()
        {
            if (Message == null)
            {
                return;
            }

            // The flag state is always sent, and the read state only when it is known. The
            // container addresses the message by its account, message and folder ids.
            FlagsContainerBuilder flagsContainerBuilder = new FlagsContainerBuilder(Message.AccountId, Message.MessageId,
                Message.FolderId).Flag(IsFlagged.Value);

            if (IsRead != null)
            {
                flagsContainerBuilder.Read((bool) IsRead);
            }

            IFlagsContainer flagsContainer = flagsContainerBuilder.Build();

            // Subscribing starts the update; its results are not used here.
            DataStore.UpdateMessageFlagsRx(new List<IFlagsContainer>() {flagsContainer}, true)
                .Subscribe();
        }
        /// <summary>
        /// Execute Delete.
        /// Delete currentMessage.
        /// </summary>
        public async Task ExecuteDeleteMessageAsync(IAccountBehaviorResolver resolver, long messageId)
        {
            // Deletes the message given by messageId, which may differ from this model's
            // MessageId, using the behaviour resolved for Account.
            await resolver.Resolve(Account).MessageBehavior.DeleteMessagesAsync(
                Account,
                new[] {messageId}
            );
        }

        public async Task<bool> IsShowConfirmDeleteDialogAsync(AccountBehaviorResolver resolver)
        {
            // Without a loaded message, no confirmation is requested.
            if (Message == null)
            {
                return false;
            }

            return await resolver.Resolve(Account).MessageBehavior.IsShowConfirmDeleteDialogAsync(Message.FolderId);
        }
    }

    #endregion // command

    #region Attachment

    public partial class MailDetailPageModel
    {
        public void ProvideAttachment(MailDetailItemModel item)
        {
            // Only attachment items are accepted; any other template type raises
            // ArgumentException.
            if (item.DataTemplateType != MailDetailDataTemplateType.ATTACHMENT)
            {
                throw new System.ArgumentException();
            }
        }

        internal void ReceiveInlineAttachment()
        {
            // IMAP messages with a server Uid whose structure is missing fetch the structure
            // first, and inline downloads begin once it arrives. Otherwise inline downloads start
            // now.
            if (Account.ProtocolType == ProtocolType.IMAP && !Message.IsBodyStructureReceived && Message.Uid > 0)
            {
                ReceiveBodyStructureInternal();
            }
            else
            {
                ReceiveInlineAttachmentInternal();
            }
        }

        internal void ReceiveBodyStructureInternal()
        {
            // count limits the folder lookup and structure request to the first non-receiving
            // notification. Interlocked keeps that true even if notifications overlap.
            int count = 0;
            var behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            behavior.GetStructureLoadingObservable(Message)
                .Subscribe(async receiving =>
                {
                    // subscribeはどのスレッドから来るか不明なので
                    // thisに依存しているメソッドは明示的にハンドルする必要あり(selfを使わないと死ぬ)
                    // unityなど一部のライブラリは直接selfを指定すると問題がおきる
                    var self = this;
                    if (self._disposed)
                    {
                        return;
                    }
                    // On the step from receiving to done, the message is reloaded, new attachment
                    // items are added on the constructing context, and inline downloads start for
                    // the updated message.
                    bool firstLoading = self.IsBodyStructureReceiving.Value && !receiving;
                    self.IsBodyStructureReceiving.Value = receiving;
                    if(firstLoading)
                    {
                        await Task.Run(async () =>
                        {
                            var messages = new IMessage[] {self.Message};
                            await self.DataStore.ReloadMessage(self.Account, messages);
                            await self._taskFactory.StartNew(self.UpdateAttachmentItem);
                            self.ReceiveInlineAttachmentInternal();
                        });
                    }

                    if (receiving)
                    {
                        return;
                    }

                    // The request is skipped if a structure fetch is already under way or the
                    // structure is already stored.
                    if (Interlocked.Increment(ref count) == 1)
                    {
                        // 初回だけ読む
                        if (self.IsBodyStructureReceiving.Value || self.Message.IsBodyStructureReceived)
                        {
                            return;
                        }

                        var folder = await self.DataStore.GetFolderAsync(self.Message.FolderId);
                        behavior.GetMessageStructure(self.Account, folder, self.Message, null);
                    }
                }).AddTo(_disposable);
        }

        /// <summary>
        /// Appends attachment items built from the current Message without removing existing ones,
        /// and refreshes the attachment icon.
        /// </summary>
        private void UpdateAttachmentItem()
        {
            AttachmentIcon.Value = MessageUtility.GetAttachmentIcon(Message);
            var attachmentItems = MailDetailItemModel.CreateAttachmentItem(this, DataStore, Account, Message);
            foreach (var item in attachmentItems)
            {
                DetailItems.Add(item);
            }
        }

        internal void ReceiveInlineAttachmentInternal()
        {
            var behavior = DependencyManager.Instance.Container.Resolve<ISyncBehavior>();
            // Indexes into Message.Attachment. The index i identifies the attachment to the sync
            // behaviour, both for the request and for its progress observable.
            for (int i = 0; i < Message.Attachment.Count(); ++i)
            {
                var attachment = Message.Attachment[i];

                // Only inline attachments that are not yet received are requested, as manual
                // low-priority downloads.
                if (attachment.Type == AttachmentType.INLINE && !attachment.IsReceived)
                {
                    // nowLoading is per attachment and captured by its own subscription to detect
                    // edges. Example: notifications false, true, false raise the count once and
                    // lower it once.
                    bool nowLoading = false;
                    behavior.ReceiveAttachment(Account, Message, i, TriggerType.Manual, ProtocolTaskPriority.Low);
                    behavior.GetAttachmentObservable(Message, i)
                        .Subscribe(loading =>
                        {
                            if (!nowLoading & loading)
                            {
                                ReceivingInlineAttachmentCount.Value++;
                            }
                            else if (nowLoading && !loading)
                            {
                                ReceivingInlineAttachmentCount.Value--;

#pragma warning disable 4014 
                                // After a download finishes, the message is reloaded and the body
                                // is re-rendered from stored data, without a server fetch.
                                Task.Run(async () =>
                                {
                                    var messages = new IMessage[] {Message};
                                    await DataStore.ReloadMessage(Account, messages);
                                    await LoadBodyAsync(false);
                                });
#pragma warning restore 4014
                            }

                            nowLoading = loading;
                        }).AddTo(_disposable);
                }
            }
        }
    }


    #endregion // Attachment
}
