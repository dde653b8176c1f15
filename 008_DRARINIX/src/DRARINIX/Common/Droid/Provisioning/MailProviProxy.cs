/*
 * Acts as a transparent relay activity in the ":ProviLib" process: on first creation it forwards
 * the incoming action and extras to the provisioning library activity, then finishes immediately.
 */
using Android.Content;

namespace DRARINIX.Common.Droid.Provisioning
{
    [global::Android.App.ActivityAttribute(Exported = false,
        Process = ":ProviLib",
        Theme = "@style/TransparentTheme")]
    public class MailProviProxy : global::Android.App.Activity
    {
        const string ProviLibActivityName = "com.drarinix.android.emailprov.MailProvi";

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // A non-null saved state means the activity is being recreated, so the forward is
            // skipped and the library is not started a second time.
            if (savedInstanceState == null)
            {
                Intent intent = new Intent();
                intent.SetClassName(this, ProviLibActivityName);
                intent.SetAction(Intent.Action);
                intent.PutExtras(Intent);
                StartActivity(intent);
            }

            Finish();
        }
    }
}
