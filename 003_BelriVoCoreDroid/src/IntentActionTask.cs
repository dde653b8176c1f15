/*
 * Acts on an incoming intent by opening the drafts list or a mail detail page for the account and
 * message it names, then may show a dialog leading to the Data Saver settings.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using BelriVo.Core.Droid.Extensions;
using BelriVo.Core.UI;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using Prism.Common;
using Prism.Navigation;
using BelriVo.Core.UI.ViewModels;
using Xamarin.Forms;
using Android.Content;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.Droid
{
	public class IntentActionTask
	{
		private BelriVo.Core.UI.App PrismApp { get; }

		[System.Security.SecuritySafeCriticalAttribute]
		public IntentActionTask(BelriVo.Core.UI.App app)
		{
			PrismApp = app;
		}

		public virtual async Task ExecuteAsync(Intent intent, bool launched)
		{
			if (intent == null)
			{
				return;
			}

			// An intent relaunched from the recents list carries an old action, so it is ignored
			// rather than replayed.
			if ((intent.Flags & ActivityFlags.LaunchedFromHistory) != 0)
			{
				return;
			}

			if (intent.Action == IntentExtension.ActionOpenDrafts)
			{
				var accountId = intent.GetAccountId();
				var currentTabbedNavService = MailListTabbedPageViewModelHelper.GetCurrentPageNavigationService(PrismApp);
				// launched is true when called from CoreMainActivity.OnCreate and false from
				// OnNewIntent.
				await MailListTabbedPageViewModelHelper.ShowDraftsMailListPageAsync(currentTabbedNavService, launched, accountId);
			}
			else if (intent.Action == IntentExtension.ActionOpenDetail)
			{
				int accountId = intent.GetAccountId();
				long messageId = intent.GetMessageId();
				var currentTabbedNavService = MailDetailPageViewModelHelper.GetCurrentPageNavigationService(PrismApp);
				await MailDetailPageViewModelHelper.ShowMailDetailPageAsync(currentTabbedNavService, launched, accountId, messageId);
			}

			// Checked independently of the action, so the dialog can follow one of the navigations
			// above.
			if (intent.GetDataSaverDialogFlag())
			{
				var dialog = new Android.App.AlertDialog.Builder(Xamarin.Forms.Forms.Context);
				dialog.SetTitle(ResourceUtil.GetString("BackgroundCommunicationRestrictionCheckTitle"));
				dialog.SetMessage(ResourceUtil.GetString("BackgroundCommunicationRestrictionCheck"));
				dialog.SetPositiveButton(AppResources.Next, (o, e) =>
				{
					// Next opens the per-app background data setting; Close only dismisses the
					// dialog.
					BackgroundCommunicationRestriction back = new BackgroundCommunicationRestriction();
					back.ShowSettings();
				});
				dialog.SetNegativeButton(AppResources.Close, (o, e) => { });
				dialog.Show();
			}
		}
	}
}
