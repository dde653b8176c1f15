/*
 * Declares what a message detail screen model provides to its view. An IAccount and a long message
 * id identify the shown message. Header text, address details, loading flags and web view source
 * and settings are ReactiveProperty values that notify bound views on change. Initialize,
 * FetchItems and LoadBodyAsync return tasks for callers to await. Two methods build Prism
 * NavigationParameters for moving on to another page. IDisposable lets the owner release the
 * implementation.
 */
using System.Threading.Tasks;
using System;
using System.Reactive.Linq;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using Xamarin.Forms;
using Reactive.Bindings;
using System.Collections.Generic;
using BelriVo.Core.UI.CustomViews;
using Prism.Navigation;

namespace BelriVo.Core.UI.Models
{
    public interface IMailDetailPageModel : IDisposable
    {
        IAccount Account { get; }

        long MessageId { get; }

        Task Initialize();

        Task FetchItems();

        /// <summary>
        /// Both arguments are nullable, so a caller may pass null for either status. It returns a
        /// plain bool rather than a task, so the call completes synchronously.
        /// </summary>
        bool SetFlagStatus(bool? newFlagStatus, bool? newReadStatus);

        void UpdateFlagStatusOnDataStore();

        void ToggleAddressDetailVisiblity();

        /// <summary>
        /// Takes the IAccountBehaviorResolver interface, whereas IsShowConfirmDeleteDialogAsync
        /// below requires the concrete AccountBehaviorResolver class.
        /// </summary>
        Task ExecuteDeleteMessageAsync(IAccountBehaviorResolver resolver, long messageId);

        ReactiveProperty<MessageKind> Kind { get; }
        ReactiveProperty<ImageSource> ProfileIcon { get; }

        ReactiveProperty<string> Subject { get; }

        ReactiveProperty<string> SimpleDate { get; }

        ReactiveProperty<string> FromDisplayName { get; }

        ReactiveProperty<IAddress> FromAddress { get; }

        ReactiveProperty<string> DestinationsName { get; }

        ReactiveProperty<string> From { get; }

        ReactiveProperty<string> To { get; }

        ReactiveProperty<string> Cc { get; }

        ReactiveProperty<string> Bcc { get; }

        ReactiveProperty<string> Date { get; }

        ReactiveProperty<string> StatusIcon { get; }

        ReactiveProperty<string> AttachmentIcon { get; }

        /// <summary>
        /// Address action data is split into one sequence for the sender and one for the other
        /// addresses, each wrapped in its own ReactiveProperty.
        /// </summary>
        ReactiveProperty<IEnumerable<AddressActionData>> AddressDetailFromActionData { get; }

        ReactiveProperty<IEnumerable<AddressActionData>> AddressDetailActionData { get; }

        ReactiveCollection<MailDetailItemModel> DetailItems{ get; }

        ReactiveProperty<bool> IsAddressDetailVisible { get; }

        ReactiveProperty<bool> IsAddressDetailCcVisible { get; }

        ReactiveProperty<bool> IsAddressDetailBccVisible { get; }

        ReactiveProperty<bool> IsLoading { get; }

        ReactiveProperty<bool> IsBodyReceiving { get; }

        ReactiveProperty<bool> IsBodyStructureReceiving { get; }

        ReactiveProperty<int> ReceivingInlineAttachmentCount { get; }

        ReactiveProperty<bool> IsFlagged { get; }

        ReactiveProperty<bool> IsDataLoading { get; }

        ReactiveProperty<DetailMessageSource> WebViewSource { get; }

        ReactiveProperty<IMessageBodyWebViewSettings> WebViewSettings { get; }

        void SetRead();

        bool CanSaveMail();

        Task<IList<IMessage>> SaveMailAsync();

        bool CanReportJunkMessage();

        void ReportJunkMessage();

        Task<bool> IsShowConfirmDeleteDialogAsync(AccountBehaviorResolver resolver);

        /// <summary>
        /// The bool argument is the only input, so the caller decides on each call whether loading
        /// uses the server.
        /// </summary>
        Task LoadBodyAsync(bool fetchFromServer);

        NavigationParameters GetMailComposerParameters(MailComposerType type);

        NavigationParameters GetMailListTabbedPageParameters();
    }
}
