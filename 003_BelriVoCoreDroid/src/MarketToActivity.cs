/*
 * Pass-through activity that opens the URL from the "Url" extra with an ACTION_VIEW intent and
 * finishes at once.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace BelriVo.Core.Droid
	{
	public class MarketToActivity : FormsAppCompatActivity
		{
		public const string ExtraKey = "Url";

		protected override void OnCreate(Bundle savedInstanceState)
			{
			base.OnCreate(savedInstanceState);
			OnCreateInternal(savedInstanceState);
			}

		protected internal virtual void OnCreateInternal(Bundle savedInstanceState)
			{
			// A non-null state means the activity is being recreated, so the view intent was
			// already started and is not sent again.
			if (savedInstanceState != null)
				{
				return;
				}

			var url = Intent.GetStringExtra(ExtraKey);
			// A missing or empty URL just closes the activity.
			if (string.IsNullOrEmpty(url))
				{
				Finish();
				return;
				}

			var newIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
			StartActivity(newIntent);
			Finish();
			}
		}
	}
