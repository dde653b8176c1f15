/*
 * Offers a reply-mode action sheet and opens the mail composer page for the chosen mode, reporting
 * that mode back to the caller. ShowReplyPatternDialog builds one button per mode through
 * CreateActionSheetButton, and every button shares a single TaskCompletionSource. A button's
 * command starts navigation and completes that source. All navigation passes through
 * GetMailComposerParameters, which falls back to a new-mail composer when its inputs are
 * incomplete. DelegateValidator is a separate adapter that lets a plain function act as a tag
 * validator.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using BelriVo.Core.Common;
using BelriVo.Core.Common.MailComposer;

using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Services;

using Xamarin.Auth;

namespace BelriVo.Core.UI.ViewModels
{
    /// <summary>
    /// Whatever the wrapped function returns for a tag is handed back unchanged by
    /// ValidateAndCreate.
    /// </summary>
    public class DelegateValidator : DLToolkit.Forms.Controls.ITagValidator
    {
        Func<string, object> _validator { get; }
        public DelegateValidator(Func<string, object> validator)
        {
            _validator = validator;
        }
        public object ValidateAndCreate(string tag)
        {
            return _validator(tag);
        }
    }

	public class MailComposerPageViewModelHelper
	{
        /// <summary>
        /// Returns the chosen reply mode, or Unknown if the sheet closes without a reply choice.
        /// </summary>
        public static async Task<MailComposerType> ShowReplyPatternDialog(
            IPageDialogService pageDialogService, 
            INavigationService navigationService, 
            IAccount account, 
            long? messageId)
        {
            // Shared by all five reply buttons, so whichever command runs first decides the
            // returned mode.
            var ret = new TaskCompletionSource<MailComposerType>();
            var actionSheetButtons = new List<IActionSheetButton>();
            actionSheetButtons.Add(CreateActionSheetButton(navigationService, AppResources.ReplyIndividualWithoutQuote, MailComposerType.IndividualReplyWithoutQuote, account, messageId, ret));
            actionSheetButtons.Add(CreateActionSheetButton(navigationService, AppResources.ReplyIndividual, MailComposerType.IndividualReply, account, messageId, ret));
            actionSheetButtons.Add(CreateActionSheetButton(navigationService, AppResources.ReplyAllWithoutQuote, MailComposerType.AllReplyWithoutQuote, account, messageId, ret));
            actionSheetButtons.Add(CreateActionSheetButton(navigationService, AppResources.ReplyAll, MailComposerType.AllReply, account, messageId, ret));
            actionSheetButtons.Add(CreateActionSheetButton(navigationService, AppResources.Forward, MailComposerType.Forward, account, messageId, ret));
            // Cancel does nothing itself; an unset result is filled in once the sheet closes.
            actionSheetButtons.Add(ActionSheetButton.CreateCancelButton(AppResources.Cancel, new DelegateCommand(() => { })));

            await pageDialogService.DisplayActionSheetAsync(null, actionSheetButtons.ToArray());

            // A reply choice sets its mode through its command; the cancel button and any other
            // dismissal leave it unset, so it is completed here with Unknown.
            ret.TrySetResult(MailComposerType.Unknown);
            return await ret.Task;
        }

        /// <summary>
        /// The button navigates first and then completes result with its own type, for example
        /// Forward.
        /// </summary>
        public static IActionSheetButton CreateActionSheetButton(INavigationService navigationService, string text, MailComposerType type, IAccount account, long? messageId, TaskCompletionSource<MailComposerType> result)
        {
            return ActionSheetButton.CreateButton(text, new DelegateCommand(
                () =>
                {
                    ShowMailComposerPage(navigationService, type, account, messageId);
                    // The same TaskCompletionSource cannot be completed twice, so each one is
                    // meant for a single dialog.
                    result.SetResult(type);
                }));
        }

        /// <summary>
        /// Uses the same path as the reply buttons, always with the CopyEdit mode.
        /// </summary>
        public static void ShowMailConposerPageFromCopyEdit(INavigationService navigationService, IAccount account, long? messageId)
        {
            ShowMailComposerPage(navigationService, MailComposerType.CopyEdit, account, messageId);
        }

        static void ShowMailComposerPage(INavigationService service, MailComposerType type, IAccount account, long? messageId)
        {
            var parameters = GetMailComposerParameters(type, account, messageId);
            // The navigation task is not awaited, so this returns while navigation is still in
            // progress.
            service.NavigateAsync("MailComposerPage", parameters, false, false);
        }

        public static NavigationParameters GetMailComposerParameters(MailComposerType type, IAccount account, long? messageId)
        {
            var parameters = new NavigationParameters();
            // For example, Forward with a null account, or any mode without a messageId, becomes
            // New with no account or message set.
            if (account == null || type == MailComposerType.Unknown || !messageId.HasValue)
            {
                parameters.SetMailComposerType(MailComposerType.New);
                return parameters;
            }

            // The setters chain, so account, message holder and mode all land in the same
            // parameters object.
            parameters.SetAccount(account)
                      .SetMailComposerMessageHolder(new ComposerMessageHolder(messageId.Value))
                      .SetMailComposerType(type);
            return parameters;
        }
    }
}
