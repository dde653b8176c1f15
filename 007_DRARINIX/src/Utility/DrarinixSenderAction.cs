/*
 * Represents a sender as an action titled with its display name and valued with its mail address,
 * whose sheet offers Cancel and Make call. Choosing Make call looks the address up in the contacts
 * cache and then either alerts that there is no number or shows a second sheet listing the
 * contact's numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Common.Contacts;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.Utility;
using DRARINIX.Resources;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DRARINIX.Utility
{
	public class DrarinixSenderAction : UriAction
	{
		private readonly string _displayName;
		private readonly string _mailAddress;

		public override string Title
		{
			get
			{
				return _displayName;
			}
		}

		public override string Value
		{
			get
			{
				return _mailAddress;
			}
		}

		public DrarinixSenderAction(string displayName, string mailAddress, Uri uri) : base(uri)
		{
			_displayName = displayName;
			_mailAddress = mailAddress;
		}

		/// <summary>
		/// Supplies no buttons; ShowActionSheetAsync in this class builds its own list instead of
		/// using these.
		/// </summary>
		protected override IActionSheetButton[] CreateButtons(INavigationService navigationService)
		{
			return new IActionSheetButton[] { };
		}

		public override async Task ShowActionSheetAsync(INavigationService navigationService, IPageDialogService pageDialogService)
		{
			// The returned task finishes when the sheet closes without Make call, or after Make call
			// once its number sheet or no-number alert closes, which comes after this sheet call returns.
			var completion = new TaskCompletionSource<bool>();
			// Set only inside the Make call callback, so once the sheet returns it tells whether a
			// second dialog still owns completion.
			var callChosen = false;
			var buttons = new List<IActionSheetButton>(){
				ActionSheetButton.CreateCancelButton(AppResources.Cancel, () =>
				{
					completion.TrySetResult(true);
				}),
				ActionSheetButton.CreateButton(DrarinixResources.SenderActionMakeCall, () =>
				{
					callChosen = true;
					CallRegisteredPhoneNumbers(completion, pageDialogService);
				})
			};

			await pageDialogService.DisplayActionSheetAsync(Title, buttons.ToArray());
			if (!callChosen)
			{
				completion.TrySetResult(true);
			}
			await completion.Task;
		}

		protected virtual void CallRegisteredPhoneNumbers(TaskCompletionSource<bool> completion, IPageDialogService pageDialogService)
		{
			// A missing contact, a null number list and an empty one all lead to the no-number
			// alert.
			var contact = DependencyManager.Instance.Container.Resolve<ContactsCache>().FindContactByMailAddress(_mailAddress);
			var phoneNumbers = contact?.PhoneNumbers?.ToList();
			if (phoneNumbers == null || !phoneNumbers.Any())
			{
				pageDialogService.DisplayAlertAsync("", DrarinixResources.NoPhoneNumber, AppResources.OK).ContinueWith(arg =>
				{
					completion.TrySetResult(true);
				});
				return;
			}

			var buttons = new List<IActionSheetButton>()
			{
				ActionSheetButton.CreateCancelButton(AppResources.Cancel, () =>
				{
					completion.TrySetResult(true);
				})
			};

			// One button per number; picking one passes it to CallPhone before completing.
			buttons.AddRange(phoneNumbers.Select(arg =>
				ActionSheetButton.CreateButton(arg, () =>
				{
					CallPhone(arg);
					completion.TrySetResult(true);
				})));

			// This continuation also fires after a number was picked, so completion can be set
			// twice; TrySetResult turns the later call into a no-op.
			pageDialogService.DisplayActionSheetAsync(null, buttons.ToArray()).ContinueWith(arg =>
			{
				completion.TrySetResult(true);
			});
		}
	}
}
