/*
 * Backs a mail composer screen by keeping the sender, the To/Cc/Bcc address chips and their
 * free-text fields, the subject, the body and the attachment items as reactive properties and
 * collections, and by turning them into a stored draft. Initialize must run first. It resolves the
 * account and source message from the navigation parameters, creates the draft save manager, fills
 * the fields from a MessageInfo built for the composer type, and then wires change events so that
 * each edit schedules a delayed draft save. Each save builds a message through ConvertToIMessage
 * and hands it, with the attachment holders, to the draft save manager. Sending queues the saved
 * draft id with the protocol task manager. Changing the sender re-saves the draft under the new
 * account, copies its attachments and deletes the old draft.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BelriVo.Core.DataStore;
using JetBrains.Annotations;
using BelriVo.Core.Protocol;
using BelriVo.Core.Utility;
using Xamarin.Forms;
using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.UI.Models.MailComposer;
using BelriVo.Core.Resources;
using System.Text;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using BelriVo.Core.Common;
using Task = System.Threading.Tasks.Task;
using BelriVo.Core.Common.MailComposer;
using BelriVo.Core.Common.Protocol;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Files;
using BelriVo.Core.UI.Models.Attachments;
using BelriVo.Core.Error;
using Reactive.Bindings;
using BelriVo.Core.UI.Extensions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// Owns the composer state for a single compose session. It must be disposed, which releases
    /// the save manager, the save scheduler, the contact auto-complete model and every attachment
    /// item.
    /// </summary>
    public class MailComposerModel : IMailComposerModel, IDisposable
    {
        /// <summary>
        /// Collects the problems found while the composer is being filled. NotifyError reads both
        /// lists once initialization is done.
        /// </summary>
        public class ComposerItemsErrorPackage
        {
            /// <summary>
            /// Destinations that failed validation while the composer was being filled.
            /// </summary>
            public List<AddressModel> errorDestinations = new List<AddressModel>();
            /// <summary>
            /// File picks from a MailTo share whose result code was not Ok.
            /// </summary>
            public List<FilePickResult> errorPickedFile = new List<FilePickResult>();
        }

        /// <summary>
        /// Holds the intermediate result of CreateMesageInfoFromMessage, which
        /// InitializeComposeItems consumes. Subject, Body and Attachments start empty so that
        /// composer types which never set them still give non-null values. The address lists stay
        /// null when unset, and their readers tolerate that.
        /// </summary>
        public class MessageInfo
        {
            public BelriVo.Core.DataStore.IMessage Message { get; set; }
            public IAccount Account { get; set; }
            public IList<string> ToAddresses { get; set; }
            public IList<string> CcAddresses { get; set; }
            public IList<string> BccAddresses { get; set; }
            public string Subject { get; set; }
            public string Body { get; set; }
            public IEnumerable<IAttachmentHolder> Attachments { get; set; }

            public MessageInfo()
            {
                Subject = "";
                Body = "";
                Attachments = new List<IAttachmentHolder>();
            }
        }
        /// <summary>
        /// Wraps a list of error data. The constructor stores the list it receives as it is and
        /// does not copy it.
        /// </summary>
        public class ComposerDataValidateResult
        {
            public IList<IErrorData> ErrorResultList { get; private set; }

            public ComposerDataValidateResult(IList<IErrorData> errorList)
            {
                ErrorResultList = errorList;
            }
        }

        private const string LogTag = nameof(MailComposerModel);
        /// <summary>
        /// Set once by Dispose(bool). It makes repeated disposal a no-op and makes
        /// AddDestinationIfNeeded return early.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Collects the auto-complete model, the draft save manager, the save scheduler and the
        /// ComposeItems collection, so that Dispose(true) releases them all together.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private CommonDataStore _dataStore;
        /// <summary>
        /// FinalizeSaveToDraft sets this to null. From then on, SaveToDraft and SaveToDraftLater do
        /// nothing because they use null-conditional calls.
        /// </summary>
        private ISaveScheduler _saveScheduler;
        private IAccount _account;

        [NotNull]
        private IComposerMessageHolder _originalMessage { get; set; }
        public MailComposerType ComposerType { get; private set; }

        public IAddressValidator AddressValidator { get; set; }

        [NotNull]
        internal IAccount Account
        {
            get { return _account; }
            // Assigning a non-null account also replaces AddressValidator with the one for that
            // account's protocol type. Assigning null keeps the previous validator.
            private set
            {
                _account = value;
                if (_account != null)
                {
                    AddressValidator = AddressValidatorFactory.Instance.Get(_account.ProtocolType);
                }
            }
        }
        /// <summary>
        /// Set only when no account was passed in the navigation parameters and the first stored
        /// account was used. In every other case it stays false, and the sender selection stays
        /// hidden.
        /// </summary>
        private bool _hasMultipleAccounts { get; set; }
        public IProfileIconProvider IconProvider { get; }
        public ReactiveCollection<ComposeItemModel> ComposeItems { get; } = new ReactiveCollection<ComposeItemModel>();
        public ReactiveProperty<ImageSource> ProfileIcon { get; set; } = new ReactiveProperty<ImageSource>();
        public ReactiveProperty<string> From { get; set; } = new ReactiveProperty<string>();
        /// <summary>
        /// Starts as true. updateFromSelectableState recomputes it each time ComposeItems changes.
        /// </summary>
        public ReactiveProperty<bool> IsFromSelectable { get; set; } = new ReactiveProperty<bool>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe, initialValue: true);
        public ReactiveProperty<string> ToEditable { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> CcEditable { get; set; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> BccEditable { get; set; } = new ReactiveProperty<string>();
        public MailComposerNotifyEvent ErrorNotifyEvent { get; } = new MailComposerNotifyEvent();

        public ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet { get; } = new ReactiveProperty<IList<IAutoCompleteItem>>();

        public ReactiveCollection<AddressModel> ToDestinations { get; } = new ReactiveCollection<AddressModel>();

        public ReactiveCollection<AddressModel> CcDestinations { get; } = new ReactiveCollection<AddressModel>();

        public ReactiveCollection<AddressModel> BccDestinations { get; } = new ReactiveCollection<AddressModel>();

        /// <summary>
        /// Addresses from the source that failed validation outside Edit mode. They are kept here
        /// and are not shown as chips.
        /// </summary>
        public IList<AddressModel> ToErrorDestinations { get; } = new List<AddressModel>();
        public IList<AddressModel> CcErrorDestinations { get; } = new List<AddressModel>();
        public IList<AddressModel> BccErrorDestinations { get; } = new List<AddressModel>();

        /// <summary>
        /// False means the Cc and Bcc rows are shown as one combined row. UpdateCcBccVisibility
        /// keeps this in step with CcBccLabel.
        /// </summary>
        public ReactiveProperty<bool> IsCcBccSplit { get; } = new ReactiveProperty<bool>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe, initialValue: false);

        public ReactiveProperty<string> CcBccLabel { get; set; } = new ReactiveProperty<string>(mode: ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe, initialValue: AppResources.MailComposerCcBccLabel);

        public ReactiveProperty<string> Subject { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> Body { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<bool> AddressSelectionVisible { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> AddAddressButtonVisible { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Raised only for MailTo composers whose holder reports an attachment. When it has no
        /// subscriber, nothing is requested. With several subscribers, only the task returned by
        /// the last one is awaited.
        /// </summary>
        public event Func<Task<bool>> RequestPermissionIfNeeded;

        /// <summary>
        /// Read by DeleteFocusedLastDestination through GetFocusedDestination.
        /// SetFocusedDestinationType is the setter the other methods use.
        /// </summary>
        public MailComposerDestinationType FocusedDestinationType { get; set; }

        /// <summary>
        /// Replaced whenever the sending account changes, so the code reads it fresh each time and
        /// never caches it.
        /// </summary>
        internal IDraftMessageSaveManager _saveManager { get; set; }

        /// <summary>
        /// The other constructors chain here and supply a NullProfileIconProvider and/or a new
        /// SaveScheduler.
        /// </summary>
        public MailComposerModel(IProfileIconProvider provider, ISaveScheduler scheduler)
        {
            IconProvider = provider;
            _saveScheduler = scheduler;
        }

        public MailComposerModel(IProfileIconProvider provider): this(provider, new SaveScheduler())
        {
        }

        public MailComposerModel(ISaveScheduler scheduler) : 
            this(new NullProfileIconProvider(), scheduler)
        {
        }

        public MailComposerModel() : this(new NullProfileIconProvider(), new SaveScheduler())
        {
        }

        /// <summary>
        /// The order matters here. The model and account come first, then the permission prompt,
        /// then the save manager, then the fields, then the change-event wiring, then error
        /// notification, and the save scheduler is hooked up last.
        /// </summary>
        public virtual async Task Initialize([NotNull] CommonDataStore dataStore, [NotNull] NavigationParameters param)
        {
            await InitializeModel(dataStore, param);

            //本文がシェアされたときはここで添付ファイル許可ダイアログの表示を行うための判定
            var executesRequestPermissionIfNeeded = ComposerType == MailComposerType.MailTo;
            if (executesRequestPermissionIfNeeded)
            {
                // The holder is asked about attachments only in MailTo mode, so the other modes
                // never call HasAttachment.
                executesRequestPermissionIfNeeded = await _originalMessage.HasAttachment();
            }

            if (executesRequestPermissionIfNeeded && RequestPermissionIfNeeded != null)
            {
                await RequestPermissionIfNeeded();
            }

            // Used only when a New composer has no source message. It supplies the initial To
            // addresses.
            IList<string> initAddress = param?.GetMailToListAddress();

            ComposerItemsErrorPackage errorPackage = new ComposerItemsErrorPackage();

            //先にsaveManagerのmessageIdをある程度同期しておかないとComposeItemListの作成中にSaveManagerの初期化が完了しない可能性がある
            this._saveManager = await CreateDraftMessageSaveManager(dataStore, this.Account);

            //裏側でDBのメッセージが削除される可能性を事前に登録しておくことで、DraftMessage保存時に起こりうるSQLのメッセージ未登録の事象をなくす。
            _disposable.Add(this._saveManager);

            // Fills the fields before SetupModels attaches its change handlers, so the initial
            // values do not schedule a draft save.
            await CreateComposeItemList(errorPackage, initAddress);

            this.SetupModels(errorPackage);

            // Publishes at most one attachment error event and one address error event.
            NotifyError(errorPackage);

            // 添付ファイルを添付したあとにfileActionを変更するため、添付ファイルを追加してからイベントを発火する。
            _saveScheduler.OnSave += SaveDraftHandler;
            // Disposing the model also disposes the scheduler. FinalizeSaveToDraft can dispose it
            // earlier.
            _disposable.Add(_saveScheduler);
        }

        /// <summary>
        /// Returns false as soon as any account lacks a Drafts folder, and true only when all of
        /// them have one. With no accounts the loop never runs, so the result is true.
        /// </summary>
        public async Task<bool> HasDraftsFolderAsync(CommonDataStore dataStore, AccountManager manager)
        {
            var accounts = await manager.GetAllAccountAsync();

            foreach (var acc in accounts)
            {
                if (!(await dataStore.GetFolderListAsync(acc)).Where(a => a.FolderType == Core.DataStore.FolderType.Drafts).Any())
                {
                    return false;
                }
            }
            return true;
        }

        public async Task InitializeModel(CommonDataStore dataStore, NavigationParameters param)
        {
            // When the parameters carry no account, the first stored account is used. First throws
            // when no account is stored.
            IAccount account = param?.GetAccount();
            if (account is null)
            {
                var accounts = await new AccountManager().GetAllAccountAsync();
                account = accounts.First();

                _hasMultipleAccounts = accounts.Count > 1;
            }

            _originalMessage = param?.GetMailComposerMessageHolder();

            if (_originalMessage != null)
            {
                // Loading the message here fills the holder's CachedMessage, which the rest of
                // initialization relies on.
                await _originalMessage.GetMessageAsync(dataStore);
            }

            // Defaults to New when the parameters are null or carry no type.
            ComposerType = param?.GetMailComposerType() ?? MailComposerType.New;

            this._dataStore = dataStore;
            // Setting Account through the property also selects the AddressValidator.
            // CreateComposeItemList needs that validator later, when it validates the source
            // addresses.
            this.Account = await ResolveAccountAsync(account);

            StartAutoCompleteSetInitialize();
        }

        /// <summary>
        /// <para>MailComposerのオートコンプリートスワイプリストを初期化する</para>
        /// <para>初期化はこのメソッドから非同期でスタートし、完了するとリアクティブプロパティーにリストのセットされて完了する</para>
        /// </summary>
        public void StartAutoCompleteSetInitialize()
        {
            // The model is disposed with this composer. The action below refreshes the list
            // whenever the model invokes it.
            var model = new ContactAutoCompleteModel();

            // Reloads the whole list and replaces AutoCompleteSet.Value. This assignment runs on
            // whatever thread invokes the action.
            model.UpdateAutoCompleteItemsAction = async () =>
            {
                AutoCompleteSet.Value = await model.GetAllAutoCompleteItemsAsync();
            };

            //破棄時にコンタクトの変更通知を解除するためのもの
            _disposable.Add(model);

            // 時間がかかる処理なので、新しいスレッドで実行する
            Task.Run(async () => AutoCompleteSet.Value = await model.GetAllAutoCompleteItemsAsync());
        }

        /// <summary>
        /// Returns the account unchanged. Derived classes can override this to substitute a
        /// different account before Account is set.
        /// </summary>
        protected virtual Task<IAccount> ResolveAccountAsync(IAccount account)
        {
            return Task.FromResult(account);
        }

        /// <summary>
        /// Builds a save manager for the given account. If the manager cannot be bound to an
        /// existing draft, it starts without a target draft.
        /// </summary>
        private async Task<IDraftMessageSaveManager> CreateDraftMessageSaveManager(CommonDataStore dataStore, IAccount account)
        {
            var manager = new DraftMessageSaveManager(dataStore, account);

            // 本来は複数アカウントに対応していないと思われるが現在はその仕様の為暫定的に同一かをチェックを怠る
            if (_originalMessage?.CachedMessage?.MessageId != null &&
                ComposerType == MailComposerType.Edit && this.Account == account)
            {
                // The manager is bound to the existing draft only in Edit mode, only when the
                // source has a message id, and only when the account is the model's current
                // account. During ChangeAccountToSendMail the account differs, so the new manager
                // starts without a target.
                await manager.RegistTargetMessage(_originalMessage.CachedMessage.MessageId);
            }
            // 編集中のメッセージを削除したことに備えてあらかじめ下書きフォルダをキャッシュしておく。
            await manager.CacheDraftFolderInfo();

            return manager;
        }

        /// <summary>
        /// Runs the same check that Initialize runs, but with a caller-supplied type and holder.
        /// The holder is only dereferenced in MailTo mode.
        /// </summary>
        internal async Task InternalRequestPermissionIfNeeded(MailComposerType? type, IComposerMessageHolder composerMessageHolder)
        {
            var executesRequestPermissionIfNeeded = type == MailComposerType.MailTo;
            if (executesRequestPermissionIfNeeded)
            {
                executesRequestPermissionIfNeeded = await composerMessageHolder.HasAttachment();
            }

            if (executesRequestPermissionIfNeeded && RequestPermissionIfNeeded != null)
            {
                await RequestPermissionIfNeeded();
            }
        }

        /// <summary>
        /// Fills a message builder from explicit field values rather than from the reactive
        /// properties. This lets ChangeAccountToSendMail build a message for an account that is not
        /// yet the current one.
        /// </summary>
        public IMessageBuilder ConvertToIMessage(IDraftMessageSaveManager saveDraftManager, IAccount account,
            string from,
            string toEditable,
            string ccEditable,
            string bccEditable,
            IList<AddressModel> toDestinations,
            IList<AddressModel> ccDestinations,
            IList<AddressModel> bccDestinations,
            string subject,
            string bodyMessage)
        {
            var messageBuilder = _dataStore.GetMessageBuilder(account);
            // The save manager adds its own state to the builder before the common draft fields
            // are set below.
            saveDraftManager.Build(messageBuilder);

            // Each call stamps the current local time as Unix milliseconds and generates a new
            // header message id for the account.
            messageBuilder
                .FolderId(saveDraftManager.DraftFolder.FolderId)
                .Date(DateTimeUtil.ConvertDateTimeToUnixTimeMilliseconds(DateTime.Now))
                .HeaderMessageId(MessageIdGenerator.GenerateMessageId(account));

            // Committed chips become recipients first. Each chip is added with no display name.
            toDestinations.ForEach(arg => messageBuilder.AddTo(GetAddress(AddressType.TO, arg.Address)));
            ccDestinations.ForEach(arg => messageBuilder.AddCc(GetAddress(AddressType.CC, arg.Address)));
            bccDestinations.ForEach(arg => messageBuilder.AddBcc(GetAddress(AddressType.BCC, arg.Address)));

            if (!string.IsNullOrEmpty(from))
            {
                messageBuilder.From(GetAddress(AddressType.FROM, from));
            }

            // Text that is still in an editable field is saved as one more recipient, exactly as
            // typed, so an unfinished address is kept in the draft. CheckDestination reports it
            // later as an incomplete entry.
            if (!string.IsNullOrEmpty(toEditable))
            {
                messageBuilder.AddTo(GetAddress(AddressType.TO, toEditable));
            }
            if (!string.IsNullOrEmpty(ccEditable))
            {
                messageBuilder.AddCc(GetAddress(AddressType.CC, ccEditable));
            }
            if (!string.IsNullOrEmpty(bccEditable))
            {
                messageBuilder.AddBcc(GetAddress(AddressType.BCC, bccEditable));
            }

            messageBuilder
                .Subject(subject);

            // The encoded bytes are used only for BodySize, which counts UTF-8 bytes and not
            // characters. For example, a three-character Japanese body gives a size of 9.
            var bodyData = Encoding.UTF8.GetBytes(bodyMessage ?? "");
            messageBuilder
                .BodyData(bodyMessage)
                .BodyEncoding(TransferEncoding.ENCODING_8BIT)
                .Charset(Charset.UTF_8)
                .ContentType(ContentType.TEXT_PLAIN)
                .BodyLocation(Encoding.UTF8.GetBytes(""))
                .BodySize(bodyData.Length)
                .IsBodyBroken(false).IsBodyBrokenTail(false).IsBodyReceived(true).IsNewArrival(false).IsRemoved(false).Read(true)
                .IsBodyStructureReceived(true);

            // A reply sets In-Reply-To to the source header id. References is the source header
            // id, a space and the source References. If the source References is null, the
            // concatenation leaves a trailing space.
            if (ComposerType.IsReply())
            {
                messageBuilder.Status(MessageStatus.REPLY);
                messageBuilder.ReferMessageId(_originalMessage.CachedMessage.MessageId);
                messageBuilder.HeaderInReplyTo(_originalMessage.CachedMessage.HeaderMessageId);
                messageBuilder.HeaderReferences(_originalMessage.CachedMessage.HeaderMessageId + " " + _originalMessage.CachedMessage.HeaderReferences);
            }
            else if (ComposerType.IsForward())
            {
                // A forward links to the source message and extends References, but it sets no
                // In-Reply-To.
                messageBuilder.Status(MessageStatus.FORWARD);
                messageBuilder.ReferMessageId(_originalMessage.CachedMessage.MessageId);
                messageBuilder.HeaderReferences(_originalMessage.CachedMessage.HeaderMessageId + " " + _originalMessage.CachedMessage.HeaderReferences);
            }

            return messageBuilder;
        }

        /// <summary>
        /// Builds an address of the given type with a null display name, so every recipient the
        /// composer writes has no name.
        /// </summary>
        private static IAddress GetAddress(AddressType addressType, string address)
        {
            var mailAddress = new MailAddressBuilder()
                .AddressType(addressType)
                .Address(address)
                .DisplayName(null)
                .Build();
            return mailAddress;
        }

        /// <summary>
        /// Same check as the two-argument overload, with an empty display name.
        /// </summary>
        public AddressModel ValidateAndReturn(string input)
        {
            return ValidateAndReturn(input, "");
        }



        public AddressModel ValidateAndReturn(string input, string name)
        {
            // Returns null for anything that is not Valid, so callers only ever receive models
            // that can be added as chips.
            var addressModel = CreateAddressModelFromText(input, name);
            if (addressModel == null || addressModel.ValidatedResult != AddressValidatedResult.Valid)
            {
                return null;
            }
            return addressModel;
        }

        /// <summary>
        /// 末尾に空白や半カンマの記号を追加時に自動的に宛先を追加する。
        /// </summary>
        /// <param name="type">宛先の追加対象のフィールド</param>
        public void AddDestinationIfNeeded(MailComposerDestinationType type)
        {
            // Does nothing after disposal, because the destination collections may already be
            // released.
            if (_disposed)
            {
                return;
            }

            var editable = GetEditable(type);
            // CreateAddressModelFromText trims the text before validating it. A trailing space
            // therefore does not stop an otherwise valid address from being accepted.
            var addressModel = ValidateAndReturn(editable?.Value);

            if (addressModel == null) // 末尾に記号がない場合。
            {
                return;
            }

            // The profile icon always shows the most recently added address.
            ProfileIcon.Value = addressModel.ProfileIcon;
            GetDestination(type).Add(addressModel);

            if (editable != null)
            {
                // Clearing the field after adding the chip keeps the address from being saved
                // twice, once as a chip and once as the extra editable recipient.
                editable.Value = "";
            }
        }

        /// <summary>
        /// フォーカスされている宛先フィールド
        /// のうち、、、
        /// 最後に入力された宛先浦情報フィールドから、
        /// 直前に入力された宛先フィールドの末尾の宛先情報を削除する
        /// </summary>
        public void DeleteFocusedLastDestination()
        {
            var focus = GetFocusedDestination();

            // 最後のデータを取り出す。
            var last = focus?.LastOrDefault();

            // When the focused list is empty, last is null and the helper removes nothing. It
            // still refreshes the Cc/Bcc layout.
            DeleteDestination(focus, last);
        }

        /// <summary>
        /// 指定した宛先タイプの宛先フィールドの末尾の宛先を削除する。
        /// </summary>
        /// <param name="type">宛先タイプ。</param>
        public void DeleteLastDestination(MailComposerDestinationType type)
        {
            // Returns null for an unrecognized type. The null-conditional call below then makes
            // the whole operation a no-op.
            var target = GetDestination(type);

            //ここで取得できる配列の要素そのものを変更してもReactivePropertyの通知がされないのでだめ！
            // 最後のデータを取り出す。
            var last = target?.LastOrDefault();

            DeleteDestination(target, last);
        }

        /// <summary>
        /// 指定した宛先要素を削除する
        /// </summary>
        /// <param name="address"></param>
        public void DeleteDestination(AddressModel address)
        {
            // 配列中に指定したデータがあったら削除する。
            DeleteDestination(ToDestinations, address);
            // The address is removed from whichever list holds it. Remove on the other lists
            // returns false without error, and the Cc/Bcc layout is refreshed once per list.
            DeleteDestination(CcDestinations, address);
            DeleteDestination(BccDestinations, address);
        }

        /// <summary>
        /// 宛先リストから指定した宛先の要素を削除する
        /// </summary>
        /// <param name="target">宛先リスト</param>
        /// <param name="address">要素</param>
        private void DeleteDestination(ReactiveCollection<AddressModel> target, AddressModel address)
        {
            // Remove finds the item by Equals. The layout refresh below runs even when nothing was
            // removed.
            if (target != null && target.Any())
            {
                // 配列中に指定したデータがあったら削除する。
                target.Remove(address);
            }

            UpdateCcBccVisibility();
        }

        /// <summary>
        /// <para>AddressValidator.ValidateAddress(input)の結果が<see cref="AddressValidatedResult.OK"/>の場合、Validityを持たないAddressModelを、</para>
        /// <para>それ以外の場合はValidityを持つAddressModelを返す</para>
        /// </summary>
        private AddressModel CreateAddressModelFromText([CanBeNull] string addressText, [CanBeNull] string nameText = "")
        {
            // Validation sees the trimmed text, but a Valid model stores the original untrimmed
            // addressText.
            var validity = AddressValidator.ValidateAddress(addressText?.Trim());

            // An invalid model carries only the validation result and the owner. Only a valid
            // model gets a name, an address and a profile icon provider.
            return validity != AddressValidatedResult.Valid
                ? new AddressModel(validity, this)
                : new AddressModel(validity, this, nameText, addressText, new ProfileIconProvider());
        }

        public async Task<bool> HasAccountAsync()
        {
            var accounts = await new AccountManager().GetAllAccountAsync();
            return accounts.Any();
        }

        internal Task SaveDraftAsync(IDraftMessageSaveManager saveDraftManager, IAccount account, bool forceSyncRemote)
        {
            // While any attachment is still being received, no draft is written now. A delayed
            // save is scheduled instead, so the draft is retried later.
            if (IsAttachmentReceived() == false)
            {
                return Task.Run(() => { SaveToDraftLater(); });
            }
            if (_saveManager.DraftFolder == null)
            {
                // Without a Drafts folder the save is skipped silently, because ConvertToIMessage
                // needs that folder's id.
                return Task.Run(() => { return; });
            }

            var bodyMessage = Body.Value;
            // Captures the attachment holders at the moment of the call. Items added afterwards go
            // into a later save.
            var attachments = ComposeItems.Select(arg => arg.Attachment).ToList();
            
            var messageBuilder = ConvertToIMessage(saveDraftManager, account,
                From.Value,
                ToEditable.Value,
                CcEditable.Value,
                BccEditable.Value,
                ToDestinations.ToList(),
                CcDestinations.ToList(),
                BccDestinations.ToList(),
                Subject.Value,
                bodyMessage);

            var message = messageBuilder.Build();

            return saveDraftManager.SaveAsync(message, bodyMessage, attachments, forceSyncRemote);
        }

        /// <summary>
        /// Called by the scheduler's OnSave event. It starts SaveDraftAsync with the current
        /// manager and account and returns without waiting for it to finish.
        /// </summary>
        private void SaveDraftHandler(bool forceSyncRemote)
        {
            SaveDraftAsync(_saveManager, Account, forceSyncRemote);
        }

        public async Task SelectSenderDialog(IPageDialogService pageDialogService, AccountManager accountManager)
        {
            var allAccount = await accountManager.GetAllAccountAsync();
            // Archived accounts are never offered as senders.
            var filteredProtocolAccount = allAccount
                .Where(arg => arg.ProtocolType != ProtocolType.ARCHIVED);

            var actionSheetButtons = new List<IActionSheetButton>();
            foreach (var account in filteredProtocolAccount)
            {
                // Each button switches to its account. The cancel button runs an empty command,
                // and the sheet has no title.
                actionSheetButtons.Add(ActionSheetButton.CreateButton(account.MailAddress, new DelegateCommand(async () =>
                {
                    await ChangeAccountToSendMail(account);
                })));
            }
            actionSheetButtons.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, new DelegateCommand(() =>
            {
            })));

            await pageDialogService.DisplayActionSheetAsync(null, actionSheetButtons.ToArray());
        }

        public virtual async Task ChangeAccountToSendMail(IAccount account)
        {
            // Choosing the current account again does nothing.
            if (this.Account.AccountId == account.AccountId)
            {
                return;
            }

            // Flushing first makes sure that any pending save for the old account has completed
            // before the switch.
            await _saveManager.FlushAsync();

            this.From.Value = account.MailAddress;

            // If no draft exists yet, there is nothing to move. The new account and a fresh
            // manager are enough.
            if (_saveManager.DraftMessageId is null)
            {
                //まだ下書きが作成されていないため切り替えるだけで終了
                this.Account = account;
                this._saveManager = await CreateDraftMessageSaveManager(this._dataStore, this.Account);
                return;
            }

            //下書きが作成されているため通信点数を節約するため新規アカウントにのみ変更して後続で保存をする
            var saveManager = await CreateDraftMessageSaveManager(this._dataStore, account);

            var bodyMessage = Body.Value;
            // Each attachment is wrapped as a forwarded holder so that it can be re-added under
            // the new account's draft.
            var attachments = ComposeItems.Select(arg => ForwardedAttachmentHolder.NewAttachmentHolder(arg.Attachment.Attachment)).ToList();

            var messageBuilder = ConvertToIMessage(saveManager, account,
                From.Value,
                ToEditable.Value,
                CcEditable.Value,
                BccEditable.Value,
                ToDestinations.ToList(),
                CcDestinations.ToList(),
                BccDestinations.ToList(),
                Subject.Value,
                bodyMessage
                );

            // The new draft is detached from the source message, and it inherits the old manager's
            // flag, because _saveManager still refers to the old manager here.
            messageBuilder = RemoveHeaderAndRefer(messageBuilder);
            messageBuilder = AddFlag(messageBuilder);

            // This first save creates the draft in the new account and gives saveManager a
            // DraftMessageId. CopyAttachments needs that id and skips every attachment without it.
            await saveManager.SaveAsync(messageBuilder.Build(), bodyMessage, attachments, false);
            var copiedAttachmentList = await CopyAttachments(account, saveManager, attachments);

            // アカウント変更時の添付情報を再登録し、SaveDraftAsyncで出力する。
            this.ComposeItems.Clear();
            // The compose items are replaced with the copies that reached the new draft. An
            // attachment whose copy produced no URL disappears from the composer.
            this.ComposeItems.AddRange(ComposeItemModel.CreateAttachments(this, copiedAttachmentList));
            // The second save writes the draft again, now with the copied attachments.
            await this.SaveDraftAsync(saveManager, account, false);

            // This must run before the fields below are reassigned. DeleteSourceMessage reads
            // _saveManager and Account, so at this point it deletes the old account's draft.
            await DeleteSourceMessage();

            this._saveManager = saveManager;
            this.Account = account;
        }

        /// <summary>
        /// Clears In-Reply-To and References and sets the referenced message id to 0, so the
        /// re-saved draft is no longer linked to the message it answered or forwarded.
        /// </summary>
        private IMessageBuilder RemoveHeaderAndRefer(IMessageBuilder message)
        {
            message.HeaderInReplyTo(null);
            message.HeaderReferences(null);
            message.ReferMessageId(0);
            return message;
        }

        private IMessageBuilder AddFlag(IMessageBuilder message)
        {
            // Reads the flag from the current _saveManager. During an account switch, that is
            // still the old account's manager.
            return message.Flag(_saveManager.GetFlag());
        }

        /// <summary>
        /// Returns only the attachments that were registered with the new draft and copied to
        /// internal storage. The result can be shorter than the input, and it is empty when the
        /// draft has no id.
        /// </summary>
        private async Task<List<IAttachmentHolder>> CopyAttachments(IAccount account, IDraftMessageSaveManager saveManager, List<IAttachmentHolder> attachments)
        {
            var copy = new List<IAttachmentHolder>();
            foreach (var attachmentHolder in attachments)
            {
                var attachment = ForwardedAttachmentHolder.NewAttachmentHolder(attachmentHolder.Attachment);

                if (!saveManager.DraftMessageId.HasValue)
                {
                    continue;
                }

                var cachedAttachment = await this._dataStore.AddAttachmentAsync(account, saveManager.DraftMessageId.Value, new[] { attachment.Attachment });
                // The URL comes from the first cached attachment that AddAttachmentAsync returns.
                // When there is none, the attachment is dropped.
                var url = cachedAttachment.FirstOrDefault()?.Url;
                if (url != null)
                {
                    await attachment.AttachmentBehavior.CopyToInternalStorage(url);
                    copy.Add(attachment);
                }
            }
            return copy;
        }

        private async Task DeleteSourceMessage()
        {
            await Task.Run(async () =>
            {
                // The id is read when the task runs, so the draft that gets deleted is the one
                // held by _saveManager at that moment.
                var messageId = this._saveManager.DraftMessageId;
                if (messageId.HasValue)
                {
                    var draftMessage = await _dataStore.GetMessageRx(new List<long>() { messageId.Value });

                    var messageList = new[] { draftMessage };

                    await this._dataStore.DeleteMessagesAsync(this.Account, messageList, true);
                }
            });
        }

        private async Task CreateComposeItemList(ComposerItemsErrorPackage errorPackage, IList<string> initAddress = null)
        {
            // Builds the MessageInfo from the cached source message and adds any failed addresses
            // or file picks to errorPackage.
            var info = await CreateMesageInfoFromMessage(this._originalMessage, this.Account, this._dataStore, ComposerType, this.ErrorNotifyEvent, errorPackage, initAddress);

            await InitializeComposeItems(info);
        }

        public async Task InitializeComposeItems(MessageInfo info)
        {
            // The sender shown is always the account's own address, never the From of the source
            // message.
            From.Value = info.Account.MailAddress;

            //TextEntryFieldを生成するためこの位置で生成する
            SetupDestinationAddresses(MailComposerDestinationType.To, info.ToAddresses);
            // info.CcAddressesが0件の場合は、処理をスキップする
            if (info.CcAddresses?.Count() > 0)
            {
                SetupDestinationAddresses(MailComposerDestinationType.Cc, info.CcAddresses);
            }
            // info.BccAddressesが0件の場合は、処理をスキップする
            if (info.BccAddresses?.Count() > 0)
            {
                SetupDestinationAddresses(MailComposerDestinationType.Bcc, info.BccAddresses);
            }

            Subject.Value = info.Subject;
            Body.Value = info.Body;

            // The handler is attached before the attachments are added, so loading them already
            // updates IsFromSelectable. Each call to this method adds one more handler.
            ComposeItems.CollectionChanged += (sender, e) =>
            {
                updateFromSelectableState();
            };

            ComposeItems.AddRange(await ComposeItemModel.CreateAttachments(this, _dataStore, info.Attachments, info.Account, info.Message));
            // Awaited after the items exist, with the same holders, account and source message
            // that were used to create them.
            await ComposeItemModel.ReceiveAllAttachment(info.Attachments, info.Account, info.Message);

            // The collection is disposed with the model. Dispose(true) also disposes each item
            // separately.
            _disposable.Add(ComposeItems);

            // Shows Cc and Bcc as split rows when the loaded message already has entries there.
            UpdateCcBccVisibility();
        }

        /// <summary>
        /// Runs after the fields are filled. From then on, every change to an editable field, a
        /// chip list, the subject or the body schedules a delayed draft save.
        /// </summary>
        private void SetupModels(ComposerItemsErrorPackage errorPackage)
        {
            // The sender selection is shown only when the account came from the list of all stored
            // accounts and there is more than one.
            AddressSelectionVisible.Value = _hasMultipleAccounts;


            ToEditable.PropertyChanged += (sender, e) => SaveToDraftLater();
            CcEditable.PropertyChanged += (sender, e) => SaveToDraftLater();
            BccEditable.PropertyChanged += (sender, e) => SaveToDraftLater();

            ToDestinations.CollectionChanged += (sender, e) => SaveToDraftLater();
            CcDestinations.CollectionChanged += (sender, e) => SaveToDraftLater();
            BccDestinations.CollectionChanged += (sender, e) => SaveToDraftLater();

            Subject.PropertyChanged += (sender, e) => SaveToDraftLater();
            Body.PropertyChanged += (sender, e) => SaveToDraftLater();

            IEnumerable<AddressModel> destinations = new List<AddressModel>()
                .Concat(ToErrorDestinations)
                .Concat(CcErrorDestinations)
                .Concat(BccErrorDestinations);

            List<AddressModel> errorDestinations = new List<AddressModel>();
            foreach (var address in destinations)
            {
                errorDestinations.Add(address);
            }
        }

        public void NotifyError(ComposerItemsErrorPackage errorPackage)
        {
            // A single storage-permission notice covers every denied pick, however many there are.
            if (errorPackage.errorPickedFile.Any(arg => arg.ResultCode == FilePickResultCode.PermissionDenial))
            {
                ErrorNotifyEvent.Publish<AttachmentNotifyEvent>(new EventResultMessage(EventResult.ERROR, AppResources.NeedStoragePermissionForAttachment));
            }
            if (errorPackage.errorDestinations.Count != 0)
            {
                // Address errors are summarized into one message that lists each distinct error
                // code.
                ErrorNotifyEvent.Publish<AddressNotifyEvent>(new EventResultMessage(EventResult.ERROR, GetErrorCodeText(errorPackage.errorDestinations)));
            }
        }

        /// <summary>
        /// Lists each distinct validation result once, in the order it first appears. Where is
        /// evaluated lazily, so the Contains check sees the results already added. For example,
        /// results A, B, A, C produce the codes for A, B and C joined with commas, which
        /// string.Format inserts into the combined resource text.
        /// </summary>
        internal static string GetErrorCodeText(IList<AddressModel> addressModelList)
        {
            var baseMessage = AppResources.MailComposerErrorAddressAlertDialogBaseContent + AppResources.ErrorCodeBaseContent;

            var addressValidateResultList = new List<AddressValidatedResult>();
            var errorStringBuilder = new StringBuilder();
            foreach (var addressModel in addressModelList.Where(item => !addressValidateResultList.Contains(item.ValidatedResult)))
            {
                addressValidateResultList.Add(addressModel.ValidatedResult);
                if (errorStringBuilder.Length != 0)
                {
                    errorStringBuilder.Append(",");
                }
                errorStringBuilder.Append(addressModel.ValidatedResult.ConvertErrorCode());
            }
            return string.Format(baseMessage, errorStringBuilder.ToString());
        }

        /// <summary>
        /// MessageInfo生成
        /// </summary>
        /// <param name="messageHolder"></param>
        /// <param name="account"></param>
        /// <param name="dataStore"></param>
        /// <param name="type"></param>
        /// <param name="notifyEvent"></param>
        /// <param name="errorPackage"></param>
        /// <param name="initAddress"></param>
        /// <returns>info</returns>
        public static async Task<MessageInfo> CreateMesageInfoFromMessage(IComposerMessageHolder messageHolder, [NotNull] IAccount account, [NotNull] CommonDataStore dataStore, MailComposerType type, MailComposerNotifyEvent notifyEvent, ComposerItemsErrorPackage errorPackage, IList<string> initAddress = null)
        {
            // Null when there is no holder or nothing is cached. The branches below then leave
            // most of the fields at their defaults.
            var message = messageHolder?.CachedMessage;

            MessageInfo info = new MessageInfo
            {
                Account = account,
                Message = message
            };

            switch (type)
            {
                case MailComposerType.MailTo:
                    // With no holder, the pick list is empty. Failed picks go to errorPackage, and
                    // only Ok picks become attachment holders.
                    var pickResultList = messageHolder?.ExtractAttachments().ToList() ?? new List<FilePickResult>();
                    errorPackage.errorPickedFile.AddRange(pickResultList.Where(arg => arg.ResultCode != FilePickResultCode.Ok));
                    info.Attachments = pickResultList.Where(arg => arg.ResultCode == FilePickResultCode.Ok)
                        .Select(arg => PickedAttachmentHolder.NewAttachmentHolder(dataStore, account, arg)) // MailToで保持した添付ファイルを再利用して新規添付ファイルを作成する。
                        .ToList();
                    break;
                case MailComposerType.Edit:
                    // Edit keeps every non-inline attachment, whether or not it has been received.
                    // If message is null, this sets Attachments to null and replaces the empty
                    // default.
                    info.Attachments = message?.Attachment
                        .Where(arg => arg.Type != AttachmentType.INLINE) // メール内部形式のものは削除する。
                        .Select(arg => SavedAttachmentHolder.NewAttachmentHolder(arg))
                        ;
                    break;
                case MailComposerType.Forward:
                case MailComposerType.CopyEdit:
                    // A forwarded or copied message carries only the non-inline attachments that
                    // have already been received. If message is null, this also sets Attachments
                    // to null.
                    info.Attachments = message?.Attachment
                        .Where(arg => arg.Type != AttachmentType.INLINE) // メール内部形式は削除する。
                        .Where(arg => arg.IsReceived)
                        .Select(arg => ForwardedAttachmentHolder.NewAttachmentHolder(arg))
                        ;
                    break;
                default:
                    // 他の画面から開かれていない
                    break;
            }

            if (message != null)
            {
                switch (type)
                {
                    case MailComposerType.New:
                        // A New composer with a source message gets only the signature, appended
                        // to the empty default body.
                        info.Body = await AppendSignatureAsync(info.Body, dataStore);
                        break;
                    case MailComposerType.MailTo:
                        info = SetEditAddresses(info, message);
                        info.Subject = message.Subject;
                        info.Body = await messageHolder.GetBodyAsync();
                        info.Body = await AppendSignatureAsync(info.Body, dataStore);
                        break;
                    case MailComposerType.Edit:
                        info = SetEditAddresses(info, message);
                        info.Subject = message.Subject;
                        // Edit keeps the saved body as it is and appends no signature.
                        info.Body = await messageHolder.GetBodyAsync();
                        break;
                    case MailComposerType.CopyEdit:
                        info = SetEditAddresses(info, message);
                        info.Subject = message.Subject;
                        // CopyEdit takes the body from MessageUtility and appends no signature.
                        info.Body = await MessageUtility.GetCopyEditMessageBody(messageHolder);
                        break;
                    case MailComposerType.Forward:
                        // A forward copies no addresses. It prefixes the subject and appends the
                        // signature to the forwarded body.
                        info.Subject = CreateForwardSubject(message.Subject);
                        info.Body = await MessageUtility.GetForwardMessageBody(messageHolder);
                        info.Body = await AppendSignatureAsync(info.Body, dataStore);
                        break;
                    case MailComposerType.IndividualReply:
                        info.Body = await AddQuoteToReplyBody.GetReplyBodyAsync(messageHolder);
                        // Falls into the no-quote case, so a quoted reply also gets the reply
                        // subject, the reply address and the signature, appended after the quote.
                        goto case MailComposerType.IndividualReplyWithoutQuote;
                    case MailComposerType.IndividualReplyWithoutQuote:
                        info.Subject = CreateReplySubject(message.Subject);
                        info.ToAddresses = GetReplyToAddress(message);
                        info.Body = await AppendSignatureAsync(info.Body, dataStore);
                        break;
                    case MailComposerType.AllReply:
                        info.Body = await AddQuoteToReplyBody.GetReplyBodyAsync(messageHolder);
                        goto case MailComposerType.AllReplyWithoutQuote;
                    case MailComposerType.AllReplyWithoutQuote:
                        info.Subject = CreateReplySubject(message.Subject);
                        info.ToAddresses = GetReplyToAddress(message);
                        // Reply-all also copies the source To and Cc, minus the account's own
                        // address, into Cc.
                        info.CcAddresses = GetCcAddresseForAllReply(account, message);
                        info.Body = await AppendSignatureAsync(info.Body, dataStore);
                        break;
                    default:
                        //オープン画面から本文指定のないコンポーズは開けない)
                        break;
                }
            }
            else
            {
                // Without a source message, only New uses the addresses passed in. Every other
                // type keeps an empty subject and body.
                if (type == MailComposerType.New)
                {
                    info.ToAddresses = initAddress;
                    info.Body = await MailComposerModel.AppendSignatureAsync(info.Body, dataStore);
                }
            }
            return info;
        }

        public static async Task<string> AppendSignatureAsync(string message, CommonDataStore dataStore)
        {
            //設定から署名を取得し、メッセージに付加する
            var settings = await dataStore.GetSettingsDataAsync();
            // Reads the current settings on every call, so a signature that was just changed
            // applies to the next composer.
            return MessageUtility.AppendSignature(message, settings);
        }

        /// <summary>
        /// An empty subject becomes just the reply prefix. A subject that already starts with the
        /// prefix, ignoring case and character width, is returned unchanged. Any other subject gets
        /// the prefix in front.
        /// </summary>
        public static string CreateReplySubject(string baseSubject)
        {
            var replySubject = AppResources.MessageReplySubject;

            if (string.IsNullOrEmpty(baseSubject))
            {
                baseSubject = replySubject;
            }
            else if (!StartsWithRe(baseSubject, replySubject))
            {
                baseSubject = AddReIntoSubject(baseSubject, replySubject);
            }
            return baseSubject;
        }

        private static bool StartsWithRe(string subject, string reText)
        {
            var collator = CultureInfo.CurrentCulture.CompareInfo;
            var options = CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth;
            // IndexOf searches the whole subject, but only a match at position 0 counts, so a
            // prefix in the middle of the subject does not stop another one from being added.
            return collator.IndexOf(subject, reText, options) == 0;
        }

        private static string AddReIntoSubject(string subject, string reText)
        {
            return reText + subject;
        }

        private static IList<string> GetReplyToAddress(IMessage message)
        {
            // Reply-To takes precedence. The From address is used only when Reply-To is absent,
            // and the result always has exactly one address.
            var fromAddress = message.ReplyTo;
            if (fromAddress == null)
            {
                fromAddress = message.From;
            }

            return new List<string> { fromAddress.Address };
        }

        private static IList<string> GetCcAddresseForAllReply(IAccount account, IMessage message)
        {
            // Lower-casing applies only to the account address. Equals below is ordinal and
            // case-sensitive, so an entry is dropped only when its FormattedAddress exactly equals
            // the lower-cased account address.
            var myFormattedAddress = account.MailAddress.ToLower();

            var concatToAndCc = new List<IAddress>();
            if (message.To != null)
            {
                concatToAndCc.AddRange(message.To);
            }
            if (message.Cc != null)
            {
                concatToAndCc.AddRange(message.Cc);
            }

            // Entries with an empty formatted address are skipped. Duplicates between To and Cc
            // are kept, and the returned values are the plain addresses.
            var filteredAddressList = concatToAndCc
                .Where(a => !string.IsNullOrEmpty(a.FormattedAddress))
                .Where(a => !a.FormattedAddress.Equals(myFormattedAddress));

            return filteredAddressList.Select(a => a.Address).ToList();
        }

        private static string CreateForwardSubject(string baseSubject)
        {
            // Unlike a reply, the forward prefix is added even when the subject already starts
            // with it. A null subject gives the prefix alone.
            return AppResources.MessageForwardSubject + baseSubject;
        }

        /// <summary>
        /// Copies only the lists that have entries. Empty lists leave the matching info field null.
        /// </summary>
        private static MessageInfo SetEditAddresses(MessageInfo info, IMessage message)
        {
            if (message.To?.Count() > 0)
            {
                info.ToAddresses = message.To.Select(addressModel => addressModel.Address).ToList();
            }
            if (message.Cc?.Count() > 0)
            {
                info.CcAddresses = message.Cc.Select(addressModel => addressModel.Address).ToList();
            }
            if (message.Bcc?.Count() > 0)
            {
                info.BccAddresses = message.Bcc.Select(addressModel => addressModel.Address).ToList();
            }
            return info;
        }

        private void SetupDestinationAddresses(MailComposerDestinationType type, IList<string> addresses)
        {
            if (addresses is null)
            {
                return;
            }

            // Valid addresses become chips. In Edit mode, an invalid address is put back into the
            // editable text, and each one replaces the previous one, so the last invalid address
            // wins. In any other mode it goes to the error list.
            foreach (var address in addresses)
            {
                var addressModel = CreateAddressModelFromText(address);
                if (addressModel != null)
                {
                    if (addressModel.ValidatedResult == AddressValidatedResult.Valid)
                    {
                        GetDestination(type).Add(addressModel);
                    }
                    else if (ComposerType == MailComposerType.Edit)
                    {
                        GetEditable(type).Value = address;
                    }
                    else
                    {
                        GetErrorDestination(type).Add(addressModel);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a destination type to its chip collection. An unknown type returns null, which
        /// callers guard with null-conditional calls.
        /// </summary>
        private ReactiveCollection<AddressModel> GetDestination(MailComposerDestinationType type)
        {
            switch (type)
            {
                case MailComposerDestinationType.To: return ToDestinations;
                case MailComposerDestinationType.Cc: return CcDestinations;
                case MailComposerDestinationType.Bcc: return BccDestinations;
            }

            return null;
        }

        /// <summary>
        /// Maps a destination type to its error list. An unknown type returns null.
        /// </summary>
        private IList<AddressModel> GetErrorDestination(MailComposerDestinationType type)
        {
            switch (type)
            {
                case MailComposerDestinationType.To: return ToErrorDestinations;
                case MailComposerDestinationType.Cc: return CcErrorDestinations;
                case MailComposerDestinationType.Bcc: return BccErrorDestinations;
            }

            return null;
        }

        /// <summary>
        /// Maps a destination type to its editable text property. An unknown type returns null.
        /// </summary>
        private ReactiveProperty<string> GetEditable(MailComposerDestinationType type)
        {
            switch (type)
            {
                case MailComposerDestinationType.To: return ToEditable;
                case MailComposerDestinationType.Cc: return CcEditable;
                case MailComposerDestinationType.Bcc: return BccEditable;
            }

            return null;
        }

        public void SetFocusedDestinationType(MailComposerDestinationType type)
        {
            this.FocusedDestinationType = type;
        }

        public ReactiveCollection<AddressModel> GetFocusedDestination()
        {
            // Returns null when the focused type matches none of the three destination types.
            return GetDestination(this.FocusedDestinationType);
        }

        /// <summary>
        /// CcとBccどちらかに入力があるとき、Cc:Bccを表示する。
        /// CcとBccのどちらにも入力がないとき、CcBccを表示する。
        /// </summary>
        public void UpdateCcBccVisibility()
        {
            // { Input, Cc, Bcc } の場合。

            // { Input, empty, empty } の場合、 empty
            if (string.IsNullOrEmpty(CcEditable.Value) && 
                string.IsNullOrEmpty(BccEditable.Value) && 
                !(CcDestinations.Any()) && 
                !(BccDestinations.Any()))
            {
                JoinCcBcc();
            }
            else // { Input, non-empty, any }, { Input, any, non-empty } の場合、 Cc:Bcc
            {
                SplitCcBcc();
            }
        }

        public void JoinCcBcc()
        {
            // The combined row shows the Cc/Bcc label. Splitting switches it to the Cc label, and
            // Bcc gets its own row.
            CcBccLabel.Value = AppResources.MailComposerCcBccLabel;
            IsCcBccSplit.Value = false;
        }

        public void SplitCcBcc()
        {
            CcBccLabel.Value = AppResources.MailComposerCcLabel;
            IsCcBccSplit.Value = true;
        }

        /// <summary>
        /// 保存をリクエストする。保存がスケジュールされ、すぐに戻ってくる。<br />
        /// 保存は後で行われる
        /// </summary>
        public void FinalizeSaveToDraft()
        {
            // The field is cleared before disposing, so any save request made while the scheduler
            // shuts down hits the null check and is ignored.
            var saveScheduler = _saveScheduler;
            _saveScheduler = null;
            saveScheduler?.Dispose();
        }

        /// <summary>
        /// 即時の保存をスケジュールし、すぐに戻る。
        /// </summary>
        public void SaveToDraft(bool forceSyncRemote)
        {
            // Returns once the save is scheduled. The draft is written when the scheduler raises
            // OnSave.
            _saveScheduler?.ScheduleSave(SaveRequest.Immediate, forceSyncRemote);
        }

        internal void SaveToDraftLater()
        {
            // Delayed saves never force a remote sync.
            _saveScheduler?.ScheduleSave(SaveRequest.Delay, false);
        }
        
        public Task<bool> SendMessage()
        {
            // A message can only be sent once a draft has been saved. Without a draft id, this
            // returns false and queues nothing.
            if (_saveManager.DraftMessageId != null)
            {
                // Queues the draft as a manual, high-priority send. True means the send was
                // queued, not that it was delivered.
                ProtocolTaskManager.SendMessage(Account, _saveManager.DraftMessageId.Value, null,
                    TriggerType.Manual, ProtocolTaskPriority.High);
                return Task.FromResult(true);
            }
            return Task.FromResult(false);
        }

        public async Task<EventResultMessage> ValidateMailComposerAsync()
        {
            // バリデートする前に必ず保存してから行う。
            await SaveDraftAsync(_saveManager, Account, false);

            // Saving first gives the checks below the latest fields and a draft id, which the
            // account-specific check needs.
            return await GetInvalidateMailComposerErrorAsync(_dataStore, _saveManager.DraftMessageId, ToDestinations, CcDestinations, BccDestinations, ToEditable.Value, CcEditable.Value, BccEditable.Value);
        }

        internal async Task<EventResultMessage> GetInvalidateMailComposerErrorAsync(CommonDataStore dataStore, long? messageId,
            IList<AddressModel> toDestinationList,
            IList<AddressModel> ccDestinationList,
            IList<AddressModel> bccDestinationList,
            string toEditableValue,
            string ccEditableValue,
            string bccEditableValue)
        {

            // The local address checks come first. Any error from them returns immediately, before
            // the stored draft is loaded.
            var errorList = CheckDestination(
                toDestinationList,
                ccDestinationList,
                bccDestinationList,
                toEditableValue,
                ccEditableValue,
                bccEditableValue);

            if (errorList.Any())
            {
                return new EventResultMessage(EventResult.ERROR, GetErrorCodeText(errorList));
            }

            if (errorList.Count == 0)
            {
                if (messageId != null)
                {
                    // Resolves the account's behaviors and runs its sent-mail input check on the
                    // stored draft. It uses the model's current Account, not a parameter.
                    var sentMailInputBehaviorResolver = Unity.UnityContainerExtensions.Resolve<IAccountBehaviorResolver>(BelriVo.Core.Dependency.DependencyManager.Instance.Container);

                    var draftMessage = await dataStore.GetMessageRx(new List<long>() { messageId.Value });

                    var result = await sentMailInputBehaviorResolver.Resolve(Account)
                                            .SentMailInputCheckBehavior.CheckSentMailInputAsync(draftMessage);

                    if (result.ErrorCode != SentMailInputErrorCode.OK)
                    {
                        // A failed check is reported as a fatal error whose text includes its
                        // code.
                        var errorData = result.ErrorCode.GetErrorData(ErrorLevel.FATAL, null);
                        return new EventResultMessage(EventResult.ERROR, result.ErrorText.CreateErrorTextWithCode(errorData));
                    }

                    sentMailInputBehaviorResolver = null;
                }
            }

            return new EventResultMessage(EventResult.SUCCESS);
        }

        /// <summary>
        /// Builds the text from the first error only, so the order in which CheckDestination adds
        /// errors decides the message. An error that matches none of the three cases gets an empty
        /// base text plus its code.
        /// </summary>
        internal string GetErrorCodeText(IList<IErrorData> errorList)
        {
            string baseMessage = "";

            if (errorList.Count == 0)
            {
                return null;
            }

            var firstError = errorList[0];
            if (firstError.IsSameErrorData(GeneralInputErrorCode.EntryNotComplete.GetErrorData()))
            {
                baseMessage = AppResources.MailComposerNotCompleteInputDestinations;
            }
            else if (firstError.IsSameErrorData(MailAddressErrorCodes.MailAddressBlankError.GetErrorData(ErrorLevel.FATAL, null)))
            {
                baseMessage = AppResources.MailComposerNotSetDestination;
            }
            else if (firstError.IsSameErrorData(SentMailInputErrorCode.AddressCountOver.GetErrorData(ErrorLevel.FATAL, null)))
            {
                // The limit shown is the validator's MaxAddressBytes, formatted as a byte size.
                baseMessage = string.Format(AppCoreResources.MailComposerAddressInputSizeOverAlertDialogText, ((ulong)AddressValidator.MaxAddressBytes).GetByteText());
            }

            return baseMessage.CreateErrorTextWithCode(firstError);
        }

        public IList<IErrorData> CheckDestination(IList<AddressModel> toDestinationList,
            IList<AddressModel> ccDestinationList,
            IList<AddressModel> bccDestinationList,
            string toEditableValue,
            string ccEditableValue,
            string bccEditableValue)
        {
            // Returns an empty list when nothing is wrong. Each error kind appears at most once.
            IList<IErrorData> errorData = new List<IErrorData>();

            string[] editableValues = { toEditableValue, ccEditableValue, bccEditableValue };
            foreach (var editableValue in editableValues)
            {
                // Each editable text is checked separately. Only an over-length result is reported
                // as AddressCountOver.
                var result = AddressValidator.ValidateAddress(editableValue);
                // An address over the length limit is reported as AddressOverLimit.
                if (result == AddressValidatedResult.OverMaxLength)
                {
                    if (!errorData.Any(e => e.IsSameErrorData(SentMailInputErrorCode.AddressCountOver.GetErrorData(ErrorLevel.FATAL, null))))
                    {
                        errorData.Add(SentMailInputErrorCode.AddressCountOver.GetErrorData(ErrorLevel.FATAL, null));
                    }
                }

                else if (!string.IsNullOrEmpty(editableValue))
                {
                    // Any other non-empty text is reported as incomplete even if it is a valid
                    // address, because it has not been committed as a chip. For example, typing a
                    // valid address in To with no chips gives EntryNotComplete followed by
                    // MailAddressBlankError.
                    if (!errorData.Any(e => e.IsSameErrorData(GeneralInputErrorCode.EntryNotComplete.GetErrorData())))
                    {
                        errorData.Add(GeneralInputErrorCode.EntryNotComplete.GetErrorData());
                    }
                }
            }

            // Text left in the editable fields does not count. At least one chip is needed across
            // the three lists.
            if (!new List<AddressModel>().Concat(toDestinationList).Concat(ccDestinationList).Concat(bccDestinationList).Any())
            {
                errorData.Add(MailAddressErrorCodes.MailAddressBlankError.GetErrorData(ErrorLevel.FATAL, null));
            }

            return errorData;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // The flag is set before anything is disposed, so a second call returns at once.
            _disposed = true;

            if (disposing)
            {
                // Managed resources are released only on an explicit Dispose. The finalizer path
                // just sets the flag.
                _disposable.Dispose();
                foreach (var item in ComposeItems)
                {
                    item.Dispose();
                }
            }
        }

        ~MailComposerModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// The body runs through TaskUtil.RunSync, and the result is returned as a task. A code
        /// with no case here gives IsOk false with a null message.
        /// </summary>
        public Task<ComposeOperationResult> AttachFileAsync(FilePickResult data)
        {
            //現状での添付ファイルロード時に同期APIのみでも有用な実装のため同期メソッドにて実装をする
            return TaskUtil.RunSync(() =>
            {
                string errorMessage = null;
                var isSuccess = false;
                switch (data.ResultCode)
                {
                    case FilePickResultCode.Ok:
                        // An empty file is refused, and the pick result is disposed, so nothing is
                        // attached.
                        if (data.Size == 0)
                        {
                            errorMessage = AppResources.AttachResultZeroSize;
                            data.Dispose(); // サイズ 0 のファイルを保持し続けないよう開放する。
                        }
                        else
                        {
                            var attachment = PickedAttachmentHolder.NewAttachmentHolder(_dataStore, Account, data);
                            AddAttachment(attachment);
                            isSuccess = true;
                        }
                        break;
                    case FilePickResultCode.InvalidContent:
                        errorMessage = AppResources.AttachResultInvalidContent;
                        break;
                    case FilePickResultCode.SizeOver:
                        errorMessage = AppResources.AttachResultSizeOver;
                        break;
                    case FilePickResultCode.IoError:
                    // A denied permission is shown with the same message as an I/O error.
                    case FilePickResultCode.PermissionDenial:
                        errorMessage = AppResources.AttachResultIoError;
                        break;
                    default:
                        break;
                }

                return new ComposeOperationResult { IsOk = isSuccess, ErrorMessage = errorMessage };
            });
        }

        private void AddAttachment(IAttachmentHolder attachment)
        {
            var itemModel = ComposeItemModel.CreateAttachment(this, attachment);

            this.ComposeItems.Add(itemModel);

            // Adding an attachment saves right away instead of waiting for the usual delay.
            SaveToDraft(false);
        }

        public async Task ProvideAttachmentAsync([NotNull] ComposeItemModel itemModel)
        {
            // The draft is saved before the attachment is provided, so the stored draft matches
            // what the user sees.
            await SaveDraftAsync(_saveManager, Account, false);

            ISelectedAttachmentProvider provider =
                Unity.UnityContainerExtensions.Resolve<ISelectedAttachmentProvider>(BelriVo.Core.Dependency.DependencyManager.Instance.Container);
            // Only FileNotFoundException is swallowed, which makes a missing file a silent no-op.
            // Any other exception reaches the caller.
            try
            {
                //本メソッドでのtry~catch削除の場合、テスト実行用アプリが異常終了する事象が発生するので暫定対応として残しておく
                await provider.Provide(itemModel.Attachment);
            }
            catch (FileNotFoundException) { }
        }

        public async Task DeleteAttachmentAsync(ComposeItemModel itemModel)
        {
            // The item is removed before its file, which triggers the CollectionChanged handler
            // and updates IsFromSelectable.
            ComposeItems.Remove(itemModel);

            // 添付ファイルを削除した際のオペレーションは添付ファイルの削除で出力しないため、添付ファイルを削除したあと、ドラフトに書き込みに行く。
            await itemModel.Attachment.AttachmentBehavior.RemoveTemporaryFile();

            // The immediate save makes the draft drop the removed attachment.
            SaveToDraft(false);
        }

        public bool IsAttachmentReceived()
        {
            // Returns true when ComposeItems is empty, so SaveDraftAsync proceeds when there are
            // no attachments.
            return this.ComposeItems.All(arg => arg.Attachment.Attachment.IsReceived);
        }

        /// <summary>
        /// 受信済みの添付ファイルがあるとき、Fromを編集不可にする。
        /// </summary>
        public void updateFromSelectableState()
        {
            // With no attachments the sender can always be changed. With attachments, it can be
            // changed only when every attachment has been received.
            IsFromSelectable.Value = this.ComposeItems.Any() ? IsAttachmentReceived() : true;
        }
    }
}
