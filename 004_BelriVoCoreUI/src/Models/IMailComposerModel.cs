/*
 * Declares what a mail compose screen model provides to its view. Recipients, subject, body,
 * attachment items and autocomplete entries are exposed as Reactive.Bindings properties and
 * collections, which notify bound views when their values change. The caller passes in the dialog
 * service, account manager, data store and navigation parameters on each call rather than through
 * the interface. Extending IDisposable lets the owner release an implementation's resources when
 * the screen is done.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.Models.MailComposer;
using Xamarin.Forms;
using BelriVo.Core.Common.AutoComplete;
using BelriVo.Core.Protocol;
using Reactive.Bindings;
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.DataStore;
using BelriVo.Core.Common.Files;

namespace BelriVo.Core.UI.Models
{
    public interface IMailComposerModel : IDisposable
    {
        IProfileIconProvider IconProvider { get; }

        IAddressValidator AddressValidator { get; }

        MailComposerType ComposerType { get; }

        Task<bool> HasAccountAsync();

        void FinalizeSaveToDraft();

        void SaveToDraft(bool forceSyncRemote);

        Task SelectSenderDialog(IPageDialogService pageDialogService, AccountManager accountManager);

        Task<EventResultMessage> ValidateMailComposerAsync();

        ReactiveCollection<ComposeItemModel> ComposeItems { get; }
        ReactiveProperty<ImageSource> ProfileIcon { get; }
        ReactiveProperty<string> From { get; }
        ReactiveProperty<bool> IsFromSelectable { get; }
        ReactiveProperty<string> ToEditable { get; }
        ReactiveProperty<string> CcEditable { get; }
        ReactiveProperty<string> BccEditable { get; }
        /// <summary>
        /// To, Cc and Bcc each pair a string ReactiveProperty above with a ReactiveCollection of
        /// AddressModel here, so one destination can carry free text and a list of AddressModel
        /// entries at the same time.
        /// </summary>
        ReactiveCollection<AddressModel> ToDestinations { get; }
        ReactiveCollection<AddressModel> CcDestinations { get; }
        ReactiveCollection<AddressModel> BccDestinations { get; }
        ReactiveProperty<string> Subject { get; }
        ReactiveProperty<string> Body { get; }

        ReactiveProperty<bool> IsCcBccSplit { get; }
        ReactiveProperty<string> CcBccLabel { get; }
        ReactiveProperty<IList<IAutoCompleteItem>> AutoCompleteSet { get; }

        /// <summary>
        /// Errors are exposed through a MailComposerNotifyEvent object rather than a .NET event, so
        /// a consumer gets them through that object's own members.
        /// </summary>
        MailComposerNotifyEvent ErrorNotifyEvent { get; }

        void SetFocusedDestinationType(MailComposerDestinationType type);

        ReactiveCollection<AddressModel> GetFocusedDestination();

        Task<ComposeOperationResult> AttachFileAsync(FilePickResult data);

        Task ProvideAttachmentAsync(ComposeItemModel item);

        Task DeleteAttachmentAsync(ComposeItemModel item);

        AddressModel ValidateAndReturn(string input);

        /// <summary>
        /// The two overloads differ only in the extra name argument. Both return an AddressModel
        /// directly, so a caller gets the result from a single synchronous call.
        /// </summary>
        AddressModel ValidateAndReturn(string input, string name);

        void AddDestinationIfNeeded(MailComposerDestinationType type);

        void DeleteFocusedLastDestination();

        void DeleteLastDestination(MailComposerDestinationType type);

        void DeleteDestination(AddressModel address);

        void UpdateCcBccVisibility();

        void SplitCcBcc();

        void JoinCcBcc();

        Task<bool> SendMessage();

        /// <summary>
        /// A Func event returning Task&lt;bool&gt; lets the implementation await each handler's
        /// answer. With no handler attached the delegate is null, so invoking it needs a null check
        /// first.
        /// </summary>
        event Func<Task<bool>> RequestPermissionIfNeeded;

        Task<bool> HasDraftsFolderAsync(CommonDataStore dataStore, AccountManager manager);

        Task Initialize(CommonDataStore dataStore, NavigationParameters param);

        bool IsAttachmentReceived();

        void updateFromSelectableState();
    }
}
