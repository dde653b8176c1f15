/*
 * Android activity base that opens the mail composer from a mail-to intent. NavigateToMainPage
 * parses the launching Intent and navigates the Forms app to the composer page with MailTo
 * parameters. A one-shot global layout listener gives the toolbar a close icon that finishes the
 * activity, and this listener is registered again on configuration changes. Each resume runs a
 * storage check and then a message count check.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using BelriVo.Core.UI.Extensions;
using BelriVo.Core.UI.Models;
using Prism.Navigation;
using System.Security;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BelriVo.Core.Droid
	{
	public abstract class CoreMailToActivity : FormsInitializeActivity, ViewTreeObserver.IOnGlobalLayoutListener
		{
		#region Constant

		private const string LOG_TAG = nameof(CoreMailToActivity);

		#endregion

		#region protected Method

		protected override void OnCreate(Bundle savedInstanceState)
			{
			base.OnCreate(savedInstanceState);
			WatchGlobalLayout();
			}

		/// <summary>
		/// Sealed so subclasses cannot skip the IsInitialized check. They extend
		/// InitializeXamarinFormsInternal instead, which runs only while Forms is not yet
		/// initialized.
		/// </summary>
		protected sealed override void InitializeXamarinForms(Bundle savedInstanceState)
			{
			if (!Xamarin.Forms.Forms.IsInitialized)
				{
				InitializeXamarinFormsInternal(savedInstanceState);
				}
			}

		protected virtual void InitializeXamarinFormsInternal(Bundle savedInstanceState)
			{
			Xamarin.Essentials.Platform.Init(this, savedInstanceState);
			}

		#endregion

		#region public override Method

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
			{
			// Xamarin.Essentials receives the permission result before the base activity handles
			// it.
			Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			}

		#endregion

		#region protected override Method

		[SecuritySafeCritical]
		protected override void NavigateToMainPage()
			{
			// The parsed message is wrapped in a holder and passed along with the MailTo composer
			// type and the opened-by-mail-to flag.
			var message = new MailComposer.MailToIntentParser().Parse(Intent);
			var parameters = new NavigationParameters()
				.SetMailComposerMessageHolder(message.ToMessageHolder())
				.SetMailComposerType(MailComposerType.MailTo)
				.SetIsOpenByMailToIntent(true);
			FormsApp.NavigateToComposerPage(parameters);
			}

		protected override async void OnResume()
			{
			base.OnResume();

			// Runs on every resume. The storage check finishes before the message count check
			// starts. Only the count check's DatabaseFullStorageException is handled here.
			await new Droid.StorageCapacityCheck().CheckStorageCapacityAsync(
				new DataStore.CommonDataStore(), this.FragmentManager);

			try
				{
				await new MessageCountCheck_Android(this).CheckMessageCountAsync(
					new DataStore.CommonDataStore());
				}
			catch (Data.Models.DatabaseFullStorageException)
				{
				new Utility.FullStorageHandler(this).HandleFullStorage();
				}
			}

		[SecuritySafeCritical]
		public override void OnBackPressed()
			{
			var page = FindCurrentPage();
			// Finishes only when the current page reports that it did not handle back. If no page
			// is found, the comparison is false and the press does nothing.
			if (page?.SendBackButtonPressed() == false)
				{
				Finish();
				}
			}

		#endregion

		#region private Method

		private void WatchGlobalLayout()
			{
			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			// If the layout has no toolbar, no listener is added and no close icon is set.
			if (toolbar == null)
				{
				return;
				}

			toolbar.ViewTreeObserver.AddOnGlobalLayoutListener(this);
			}

		void ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout()
			{
			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			if (toolbar == null)
				{
				return;
				}

			// clear the listener so this doesn't fire all the time
			if (toolbar.ViewTreeObserver.IsAlive)
				{
				toolbar.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
				}
			// Tapping the close icon finishes the whole activity rather than going back through
			// Forms pages.
			toolbar.SetNavigationIcon(Resource.Drawable.ic_action_close);
			toolbar.NavigationClick += (sender, e) =>
			{
				Finish();
			};
			}

		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
			{
			// Registering again lets the next layout pass run OnGlobalLayout, which sets the icon
			// and adds one more click handler.
			WatchGlobalLayout();
			base.OnConfigurationChanged(newConfig);
			}

		#endregion
		}
	}
