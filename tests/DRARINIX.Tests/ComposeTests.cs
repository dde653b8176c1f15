using System;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Xamarin.Forms;
using Xunit;

namespace DRARINIX.Tests
{
    /// <summary>Jobs of the composer and the mail actions on an IMAP account made through the form on the local server: forward,
    /// the phone's contacts in To (completion and the picker), a draft sent, Cc and Bcc, the junk report.</summary>
    public class ComposeTests : IClassFixture<MailAccount>
    {
        private const string Contact = "Hanako Yamada", ContactAddress = "hanako@drarinix.test";
        private readonly MailAccount _app;
        public ComposeTests(MailAccount app) { _app = app; }

        /// <summary>The phone has a contact (contacts.tsv in the data folder) when the program starts.</summary>
        private async Task WithAContactAsync()
        {
            var file = Path.Combine(_app.Data, "contacts.tsv");
            if (File.Exists(file)) return;
            File.WriteAllText(file, Contact + "\t" + ContactAddress + "\t09011112222\n");
            await _app.StartAsync();
            await _app.AgreeAndGrantAsync(); // the fixture's account was made without the first pages
            await _app.Shown<MainPage, MainPageViewModel>();
        }

        /// <summary>The composer shown, once it has filled its fields: it shows the sender, set with the first subject and body, so what is typed from then on stays.</summary>
        private async Task<MailComposerPageViewModel> ComposerShownAsync()
        {
            var composer = await _app.Shown<MailComposerPage, MailComposerPageViewModel>();
            await AppStart.Until(() => composer.From.Value != null);
            return composer;
        }

        private async Task<MailComposerPageViewModel> NewMailAsync()
        {
            (await _app.MainPageAsync()).CreateMailCommand.Execute();
            return await ComposerShownAsync();
        }

        /// <summary>The user types the address into To and leaves the field; it becomes a recipient.</summary>
        private static async Task ToAsync(MailComposerPageViewModel composer, string address)
        {
            composer.ToEditable.Value = address;
            composer.ToEntryUnfocusedCommand.Execute(null);
            await AppStart.Until(() => composer.ToDestinations.Any(d => d.Address == address));
        }

        private static async Task SendAsync(MailComposerPageViewModel composer)
        {
            _ = composer.SendMailCommand.ExecuteAsync();
            await AppStart.TapAlert(AppResources.SendMessageConfirmAlertMessage);
        }

        /// <summary>Mail from someone else put on the server, and the inbox list pulled down until it shows it.</summary>
        private async Task<MailListPageViewModel> NewMailInTheInboxAsync(string subject)
        {
            await MailServer.DeliverAsync(subject, "body");
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            list.RefreshCommand.Execute();
            await MailAccount.MailAsync(list, subject);
            return list;
        }

        /// <summary>The list of the shown main page's folder of this type.</summary>
        private async Task<MailListPageViewModel> FolderListAsync(FolderType type)
        {
            var main = await _app.Shown<MainPage, MainPageViewModel>();
            IMainPageItem folder = null;
            await AppStart.Until(() => (folder = main.Items.SelectMany(g => g).FirstOrDefault(i => i.Model.Folder?.FolderType == type)) != null);
            await main.ItemTappedCommand.ExecuteAsync(folder);
            await AppStart.Until(() => _app.Page is TabbedPage tabs && tabs.CurrentPage?.BindingContext is MailListPageViewModel);
            return (MailListPageViewModel)((TabbedPage)_app.Page).CurrentPage.BindingContext;
        }

        [Fact]
        public Task Forward_KeepsTheAttachments_InTheMailReceived() => _app.OnMainThread(async () =>
        {
            var subject = _app.Subject; // from someone else, with a.txt and b.txt
            var list = await _app.InboxListAsync(await _app.MainPageAsync());
            list.ItemTappedCommand.Execute(await MailAccount.MailAsync(list, subject));
            var (carousel, mail) = await _app.DetailAsync(subject);
            // The mail's page receives its attachments (their rows stop loading); the code forwards received attachments only.
            await AppStart.Until(() => mail.Model.DetailItems.ToArray().Count(i => i.Attachment != null && i.IsAttachmentReceived()) == 2);

            carousel.CreateReplyMailCommand.Execute();
            await AppStart.TapRow(AppResources.Forward);
            var composer = await ComposerShownAsync();
            await AppStart.Until(() => composer.ComposeItems.Count == 2);
            await ToAsync(composer, MailServer.Address);
            await SendAsync(composer);

            await AppStart.Until(() => OnServer(() => MailServer.Messages("INBOX", subject).Any(m => m.Subject.StartsWith(AppResources.MessageForwardSubject.Trim())
                && m.Attachments.Select(a => a.ContentDisposition?.FileName).OrderBy(n => n).SequenceEqual(new[] { "a.txt", "b.txt" }))));
        });

        [Fact]
        public Task TheReplyMenu_Cancelled_EndsWithNoReplyMode() => _app.OnMainThread(async () =>
        {
            await _app.MainPageAsync();
            var dialogs = Unity.UnityContainerExtensions.Resolve<Prism.Services.IPageDialogService>(_app.App.Container);
            var menu = MailComposerPageViewModelHelper.ShowReplyPatternDialog(dialogs, null, null, null);
            Android.App.AlertDialog sheet = null;
            await AppStart.Until(() => (sheet = Android.App.Dialog.Shown.OfType<Android.App.AlertDialog>().LastOrDefault(d => d.IsShowing && d.Items.Contains(AppResources.Forward))) != null);

            sheet.GetButton(Android.Content.DialogInterface.ButtonNegative).PerformClick(); // Cancel

            await AppStart.Until(() => menu.IsCompleted, () => "the reply menu's task is still waiting");
            Assert.Equal(BelriVo.Core.UI.Models.MailComposerType.Unknown, await menu);
        });

        [Fact]
        public Task TwoLettersOfAContact_TypedInTo_OfferIt() => _app.OnMainThread(async () =>
        {
            await WithAContactAsync();
            var composer = await NewMailAsync();

            composer.ToEditable.Value = Contact.Substring(0, 2);

            await AppStart.Until(() => composer.AutoCompleteSet.Value?.Any(i => i.IsMatch(composer.ToEditable.Value) && i.GetInputText().Contains(ContactAddress)) == true,
                () => "offered: " + string.Join(", ", composer.AutoCompleteSet.Value?.Select(i => i.GetInputText()) ?? new string[0]));
        });

        [Fact]
        public Task PickingAContact_AddsItToTo() => _app.OnMainThread(async () =>
        {
            await WithAContactAsync();
            Environment.SetEnvironmentVariable("DRARINIX_PICK_CONTACT", $"{Contact} <{ContactAddress}>");
            try
            {
                var composer = await NewMailAsync();

                await composer.ToPickContactCommand.ExecuteAsync();

                await AppStart.Until(() => composer.ToDestinations.Any(d => d.Address == ContactAddress));
            }
            finally { Environment.SetEnvironmentVariable("DRARINIX_PICK_CONTACT", null); }
        });

        [Fact]
        public Task ADraftSavedOnLeaving_ThenOpenedAndSent_IsGoneFromDrafts_AndItsCopyIsInSent() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("draft");
            var composer = await NewMailAsync();
            await ToAsync(composer, MailServer.Address);
            composer.Subject.Value = subject;
            _app.Activity.OnBackPressed();
            await AppStart.Until(() => OnServer(() => MailServer.Has("Drafts", subject)));

            var drafts = await FolderListAsync(FolderType.Drafts);
            drafts.ItemTappedCommand.Execute(await MailAccount.MailAsync(drafts, subject));
            await SendAsync(await ComposerShownAsync());

            await AppStart.Until(() => OnServer(() => MailServer.Has("Sent", subject) && !MailServer.Has("Drafts", subject)));
        });

        [Fact]
        public Task CcAndBcc_ReachTheirRecipients() => _app.OnMainThread(async () =>
        {
            // All three are the test mailbox (its + addresses), each delivered as a copy of its own.
            const string cc = "test+cc@drarinix.test", bcc = "test+bcc@drarinix.test";
            var subject = MailServer.Unique("ccbcc");
            var composer = await NewMailAsync();
            await ToAsync(composer, MailServer.Address);
            composer.CcEditable.Value = cc;
            composer.CcEntryUnfocusedCommand.Execute(null);
            composer.BccEditable.Value = bcc;
            composer.BccEntryUnfocusedCommand.Execute(null);
            await AppStart.Until(() => composer.CcDestinations.Any() && composer.BccDestinations.Any());
            composer.Subject.Value = subject;

            await SendAsync(composer);

            System.Collections.Generic.IList<MimeKit.MimeMessage> copies = null;
            await AppStart.Until(() => OnServer(() => (copies = MailServer.Messages("INBOX", subject)).Select(m => m.Headers["Delivered-To"]).OrderBy(a => a)
                .SequenceEqual(new[] { bcc, cc, MailServer.Address }.OrderBy(a => a))));
            Assert.All(copies, m =>
            {
                Assert.Equal(new[] { cc }, m.Cc.Mailboxes.Select(a => a.Address));
                Assert.Empty(m.Bcc); // not shown to the others
            });
        });

        [Fact]
        public Task AJunkReport_FromTheList_SendsTheReport_MovesTheMailToTrash_AndItStaysGoneAfterARefresh() => _app.OnMainThread(async () =>
        {
            var subject = MailServer.Unique("junk");
            var list = await NewMailInTheInboxAsync(subject);
            var junk = await MailAccount.MailAsync(list, subject);
            var toasts = Android.Widget.Toast.Shown.Count;

            list.StartMultipleSelectionCommand.Execute();
            junk.IsSelected.Value = true;
            list.SpamReportCommand.Execute();
            await AppStart.TapAlert(DRARINIX.Resources.DrarinixResources.ReportSpamMailCheck);

            await AppStart.Until(() => OnServer(() => MailServer.Has("Trash", subject) && !MailServer.Has("INBOX", subject)));
            // The report goes by SMTP to the carrier's fixed address (which the local relay can't deliver); the session's result says it went.
            await AppStart.Until(() => Android.Widget.Toast.Shown.Skip(toasts).Contains(DRARINIX.Resources.DrarinixResources.MailDetailPageSpamMailResultSuccess),
                () => "toasts: " + string.Join(" / ", Android.Widget.Toast.Shown.Skip(toasts)));
            var refreshed = list.IsRefreshing.SkipWhile(r => !r).FirstAsync(r => !r).Timeout(AppStart.Timeout).ToTask();
            list.RefreshCommand.Execute();
            await refreshed;
            Assert.DoesNotContain(list.MailItems, m => m.Subject == subject);
        });

        /// <summary>Asks the server; a login it turns away (the shared server's connections per user, other runs at the same time) counts as not yet.</summary>
        private static bool OnServer(Func<bool> ask)
        {
            try { return ask(); }
            catch (MailKit.Net.Imap.ImapProtocolException) { return false; }
        }
    }
}
