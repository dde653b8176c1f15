/*
 * Implements IMailComposerModel with fixed sample content. The constructor fills the sender, the
 * editable To/Cc/Bcc fields, the destination lists, the subject and the body with literal strings,
 * and no method of this class changes them afterwards. Every method except the public Dispose
 * throws NotSupportedException, so reading the properties is the only thing that works. The
 * properties can be read as soon as the object is constructed, with no initialization call needed
 * first.
 */
using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.Common.Files;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models.MailComposer;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ProfileIcon;
using Prism.Navigation;
using Prism.Services;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
namespace BelriVo.Core.UI.Models
{
    public class MockMailComposerModel : IMailComposerModel
    {
        public IAccount Account { get; private set; }
        public IProfileIconProvider IconProvider { get; }
        public IAddressValidator AddressValidator { get; set; }

        /// <summary>
        /// Created once per instance and exposed read-only; nothing else in this class touches it.
        /// </summary>
        public MailComposerNotifyEvent ErrorNotifyEvent { get; } = new MailComposerNotifyEvent();

        /// <summary>
        /// Declared for the interface but never invoked in this class, so any handlers added to it
        /// are never called.
        /// </summary>
        public event Func<Task<bool>> RequestPermissionIfNeeded;

        public MailComposerType ComposerType { get; }

        public ReactiveCollection<ComposeItemModel> ComposeItems { get; } = new ReactiveCollection<ComposeItemModel>();

        public ReactiveProperty<string> From { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Starts true and keeps that value, because updateFromSelectableState throws here.
        /// </summary>
        public ReactiveProperty<bool> IsFromSelectable { get; set; } = new ReactiveProperty<bool>(true);

        public ReactiveProperty<string> ToEditable { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> CcEditable { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> BccEditable { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet { get; set; } = new ReactiveProperty<IList<IAutoCompleteItem>>();

        public ReactiveCollection<AddressModel> ToDestinations { get; set; } = new ReactiveCollection<AddressModel>();

        public ReactiveCollection<AddressModel> CcDestinations { get; set; } = new ReactiveCollection<AddressModel>();

        public ReactiveCollection<AddressModel> BccDestinations { get; set; } = new ReactiveCollection<AddressModel>();

        /// <summary>
        /// The three error lists start empty, and nothing in this class adds to them.
        /// </summary>
        public IList<AddressModel> ToErrorDestinations { get; } = new List<AddressModel>();

        public IList<AddressModel> CcErrorDestinations { get; } = new List<AddressModel>();

        public IList<AddressModel> BccErrorDestinations { get; } = new List<AddressModel>();

        /// <summary>
        /// Starts false, and no method here can change it, because SplitCcBcc and both JoinCcBcc
        /// overloads throw.
        /// </summary>
        public ReactiveProperty<bool> IsCcBccSplit { get; } = new ReactiveProperty<bool>(false);

        /// <summary>
        /// The initial text comes from the AppResources string MailComposerCcBccLabel rather than
        /// from a literal.
        /// </summary>
        public ReactiveProperty<string> CcBccLabel { get; set; } = new ReactiveProperty<string>(AppResources.MailComposerCcBccLabel);

        /// <summary>
        /// Never assigned, so it reads as null, as do Account and IconProvider; AddressValidator is
        /// also null unless a caller sets it.
        /// </summary>
        public ReactiveProperty<ImageSource> ProfileIcon { get; }

        public ReactiveProperty<string> Subject { get; set; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> Body { get; set; } = new ReactiveProperty<string>();

        /// <summary>
        /// Starts at the enum's default value, and only a direct set changes it, since
        /// SetFocusedDestinationType throws.
        /// </summary>
        public MailComposerDestinationType FocusedDestinationType { get; set; }

        public MockMailComposerModel()
        {
            From.Value = "test_from@mail.example";
            ToEditable.Value = "test_to_editable@mail.example";
            CcEditable.Value = "test_cc_editable@mail.example";
            BccEditable.Value = "test_bcc_editable@mail.example";

            // Uses the parameterless AddressModel constructor, so no contact lookup or icon
            // request takes place; each entry has only Address set, while DisplayName,
            // DeleteCommand and ProfileIcon stay null.
            ToDestinations.Add(new AddressModel(){Address = "test_to_destination@mail.example"});
            CcDestinations.Add(new AddressModel(){Address = "test_cc_destination@mail.example"});
            BccDestinations.Add(new AddressModel(){Address = "test_bcc_destination@mail.example"});

            Subject.Value = "hello subject";
            Body.Value = "hello body";
        }

        /// <summary>
        /// Returns normally when called on the class type, but a call through an IDisposable
        /// reference reaches the explicit implementation below, which throws.
        /// </summary>
        public void Dispose()
        {
        }

        public Task Initialize(CommonDataStore dataStore, NavigationParameters param)
        {
            throw new NotSupportedException();
        }

        public Task<ComposeOperationResult> AttachFileAsync(FilePickResult data)
        {
            throw new NotSupportedException();
        }

        public Task DeleteAttachmentAsync(ComposeItemModel item)
        {
            throw new NotSupportedException();
        }

        public Task<bool> HasAccountAsync()
        {
            throw new NotSupportedException();
        }

        public void FinalizeSaveToDraft()
        {
            throw new NotSupportedException();
        }

        public void SaveToDraft(bool forceSyncRemote)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Explicit implementation: a call through an IMailComposerModel reference lands here
        /// rather than on the public Initialize, and both throw the same exception.
        /// </summary>
        Task IMailComposerModel.Initialize(CommonDataStore dataStore, NavigationParameters param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A using statement, or any dispose through an IDisposable reference, reaches this method
        /// and throws.
        /// </summary>
        void IDisposable.Dispose()
        {
            throw new NotSupportedException();
        }

        public Task<EventResultMessage> ValidateMailComposerAsync()
        {
            throw new NotSupportedException();
        }

        public Task ProvideAttachmentAsync(ComposeItemModel item)
        {
            throw new NotSupportedException();
        }

        public void SplitCcBcc()
        {
            throw new NotSupportedException();
        }

        public void JoinCcBcc(ComposeItemModel requestFocusItem)
        {
            throw new NotSupportedException();
        }

        public void SetItemsEnabled(bool enabled)
        {
            throw new NotSupportedException();
        }

        public void SetRequestFocus(ComposeItemModel item, bool isRequestFocus, bool whenItemAppearing = false)
        {
            throw new NotSupportedException();
        }

        public Task<bool> SendMessage()
        {
            throw new NotSupportedException();
        }

        public void SetFocusedDestinationType(MailComposerDestinationType type)
        {
            throw new NotSupportedException();
        }

        public ReactiveCollection<AddressModel> GetFocusedDestination()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both ValidateAndReturn overloads throw, so no AddressModel is ever produced from input
        /// text here.
        /// </summary>
        public AddressModel ValidateAndReturn(string input)
        {
            throw new NotSupportedException();
        }

        public AddressModel ValidateAndReturn(string input, string name)
        {
            throw new NotSupportedException();
        }

        public void AddDestinationIfNeeded(MailComposerDestinationType type)
        {
            throw new NotSupportedException();
        }

        public void DeleteFocusedLastDestination()
        {
            throw new NotSupportedException();
        }

        public void DeleteLastDestination(MailComposerDestinationType type)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Throws like the other destination methods; the entries built in the constructor have no
        /// delete command, so they never call this method.
        /// </summary>
        public void DeleteDestination(AddressModel address)
        {
            throw new NotSupportedException();
        }

        public void UpdateCcBccVisibility()
        {
            throw new NotSupportedException();
        }

        public void JoinCcBcc()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Both methods that take an AccountManager throw, so no drafts-folder lookup or sender
        /// selection takes place.
        /// </summary>
        public Task<bool> HasDraftsFolderAsync(CommonDataStore dataStore, AccountManager manager)
        {
            throw new NotSupportedException();
        }

        public Task SelectSenderDialog(IPageDialogService pageDialogService, AccountManager accountManager)
        {
            throw new NotSupportedException();
        }

        public bool IsAttachmentReceived()
        {
            throw new NotSupportedException();
        }

        public void updateFromSelectableState()
        {
            throw new NotSupportedException();
        }
    }
}
