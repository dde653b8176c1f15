/*
 * Handles a launch from a notification. The activity wraps itself in a delegate and passes it to a
 * static routine, which reads a URI string from the launching intent's extras, opens it with a
 * VIEW intent in a new task, and finishes. If no activity can handle the URI, an error toast is
 * shown before finishing. On both paths the routine then records in the data store that the update
 * notification's OK button was pressed. Because the delegate's members are virtual, the routine
 * can run against a subclass instead of a real activity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using BelriVo.Core.DataStore;
using AndroidX.AppCompat.App;

namespace BelriVo.Core.Droid.Notification
{
    /// <summary>
    /// BelriVoCore のNotification３画面目Activity
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/Theme.Splash", MainLauncher = false, NoHistory = true)]
    public class CoreNotificationLaunchActivity : AppCompatActivity
    {
        /// <summary>
        /// 本クラスのフルパスを取得します。
        /// </summary>
        public const string ClassName = "com.lorsazo.belrivo.belrivo_core.CoreNotificationLaunchActivity";


        /// <summary>
        /// platformNotificationLaunchActivity から起動され際に付与されるExtra情報の格納キー
        /// </summary>
        public static readonly string ExtraNotificationLaunchUri = "EXTRA_NOTIFICATION_LAUNCH_URI";

        /// <inheritdoc />
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CommonDataStore dataStore = new CommonDataStore(); 
            InternalCoreNotificationLaunchActivity.OnCreate(new CoreNotificationLaunchActivityDelegate(this), dataStore);
        }

        /// <summary>
        /// OnCreate時に呼び出すメソッド
        /// 何らかの原因で、Notification時のデータをもってActivityを起動できなかったときにこの関数が呼ばれる
        /// toastでエラーメッセージを表示する。
        /// </summary>
        internal void ShowErrorMessage()
        {
            QLMessage.Show(Resources.GetString(Resource.String.notification_no_app_found_for_update));
        }
    }

    public class CoreNotificationLaunchActivityDelegate
    {
        CoreNotificationLaunchActivity _parent;

        internal Intent Intent { get; }

        /// <summary>
        /// This constructor sets no parent, so only a subclass that overrides StartActivity, Finish
        /// and ShowErrorMessage can use it without a null parent.
        /// </summary>
        public CoreNotificationLaunchActivityDelegate(Intent intent)
        {
            Intent = intent;
        }
        public CoreNotificationLaunchActivityDelegate(CoreNotificationLaunchActivity parent)
        {
            _parent = parent;
            Intent = _parent.Intent;
        }


        public virtual void StartActivity(Intent intent)
        {
            _parent.StartActivity(intent);
        }

        public virtual void Finish()
        {
            _parent.Finish();
        }

        public virtual void ShowErrorMessage()
        {
            _parent.ShowErrorMessage();
        }
    }


    public class InternalCoreNotificationLaunchActivity
    {
        public static void OnCreate(CoreNotificationLaunchActivityDelegate parent, CommonDataStore dataStore)
        {
            string uriString = parent.Intent.GetStringExtra(CoreNotificationLaunchActivity.ExtraNotificationLaunchUri);
            try
            {
                // Only ActivityNotFoundException is caught; any other exception propagates,
                // although the finally block still runs first.
                Intent intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uriString));
                intent.SetFlags(ActivityFlags.NewTask);
                parent.StartActivity(intent);
                parent.Finish();
                return;
            }
            catch (ActivityNotFoundException)
            {
                parent.ShowErrorMessage();
                // If nothing, finish.
                parent.Finish();
                return;
            }
            finally
            {
                // Runs on both the success and the error path, so the setting is recorded as
                // acknowledged even when no app could open the URI.
                var container = new Common.DataStore.UpdateNotificationSettingsContainerBuilder().IsOkButtonPressed(true).Build();
                // The call is not awaited, so OnCreate returns without waiting for the save to
                // finish.
                dataStore.CreateNotifyUpdateSettingAsync(container);
            }
        }
    }
}
