/*
 * Checks free device storage on each call and warns the user with a dialog. StorageCapacityCheck
 * asks IStorageUtil for a shortage level. Enough storage clears the stored alert-shown flag, a
 * moderate shortage shows the alert once until that flag is cleared, and a severe shortage shows a
 * stronger message on each check. The dialog fragment appears only while the app is in the
 * foreground and not already on screen, and its Settings button opens the internal storage
 * settings.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.Common.DataStore;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Resources;
using System;
using System.Threading.Tasks;
using Unity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriVo.Core.Droid
	{
	public class StorageAlertMessageDialogFragment : DialogFragment
		{
		public const string ArgumentKeyMessage = "message";

		public static bool ShowMessageDialog(FragmentManager fragmentManager, string message)
			{
			// The fragment tag lets an open dialog, including one restored after recreation, block
			// a second one.
			var fragment = fragmentManager.FindFragmentByTag<StorageAlertMessageDialogFragment>(nameof(StorageAlertMessageDialogFragment));
			if (fragment != null)
				{
				return false; //再表示しない
				}

			if (!new BackgroundCommunicationRestriction().IsRunningForeground())
				{
				return false; //再表示しない
				}

			fragment = CreateDialog(message);
			fragment.Show(fragmentManager, nameof(StorageAlertMessageDialogFragment));
			return true;
			}

		internal static StorageAlertMessageDialogFragment CreateDialog(string message)
			{
			var args = new Bundle();
			// The message is kept in Arguments, so the dialog can be rebuilt with it after the
			// fragment is recreated.
			args.PutString(ArgumentKeyMessage, message);

			var frag = new StorageAlertMessageDialogFragment();
			frag.Arguments = args;

			return frag;
			}

		[System.Security.SecuritySafeCritical]
		public override Dialog OnCreateDialog(Bundle savedInstanceState)
			{
			return new AlertDialog.Builder(Activity)
				.SetMessage(Arguments.GetString(ArgumentKeyMessage))
				.SetPositiveButton(AppResources.Settings, (sender, e) => {
					// Opens the system internal storage settings; the Cancel button only closes
					// the dialog.
					Context.StartActivity(new Intent(Android.Provider.Settings.ActionInternalStorageSettings));
				})
				.SetNegativeButton(AppResources.Cancel, (sender, e) => {})
				.Create();
			}
		}

	public class StorageCapacityCheck
		{
		public async Task CheckStorageCapacityAsync(CommonDataStore store, FragmentManager manager)
			{
			var shortageState = DependencyManager.Instance.Container.Resolve<IStorageUtil>().GetStorageShortage();
			switch (shortageState)
				{
				case StorageShortageState.EnoughStorage:
					{
					// Clearing the flag when storage is sufficient lets the alert show again at
					// the next shortage.
					var newSystemInfo = new SystemInfoContainerBuilder()
						.ShowedStorageShortageAlertDialog(false)
						.Build();

					await store.UpdateSystemInfoDataAsync(newSystemInfo);
					}
					break;

				case StorageShortageState.ShouldReduceStorage:
					{
					var systemInfo = await store.GetSystemInfoDataAsync();
					if (!systemInfo.ShowedStorageShortageAlertDialog)
						{
						var isShowed = ShowMessageDialog(manager, AppResources.StorageShortageAlertMessage);
						// The flag is saved only when the dialog actually appeared, so an alert
						// suppressed because the app was in the background or the dialog was
						// already open is tried again at the next check.
						if (isShowed)
							{
							var newSystemInfo = new SystemInfoContainerBuilder()
							.ShowedStorageShortageAlertDialog(true)
							.Build();

							await store.UpdateSystemInfoDataAsync(newSystemInfo);
							}
						}
					}
					break;

				case StorageShortageState.MustReduceStorage:
					// No flag is read or written, so this message shows on each check unless it is
					// already on screen.
					ShowMessageDialog(manager, AppResources.StorageShortageMessage);
					break;
				}
			}

		/// <summary>
		/// Virtual so a subclass can replace the dialog call; by default it forwards to the
		/// fragment.
		/// </summary>
		internal virtual bool ShowMessageDialog(FragmentManager manager, string message)
			{
			return StorageAlertMessageDialogFragment.ShowMessageDialog(manager, message);
			}
		}
	}
