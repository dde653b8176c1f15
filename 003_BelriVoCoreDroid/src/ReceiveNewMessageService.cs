using Android.App;
using System.Threading.Tasks;
using System.Linq;
using Android.Content;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using Android.OS;
using Object = Java.Lang.Object;
using BelriVo.Core.UI.Services;
using BelriVo.Core.Droid.Content;
using Unity;

namespace BelriVo.Core.Droid
{
    // The service of received new message notified from AlarmManager
    [Service]
    public class ReceiveNewMessageService : IntentService
    {
        private const string Tag = "ReceiveNewMessageService";

        public const string ActionKey = "ReceiveNewMessageService.Action";

        public const string ExtraAccountId = "AccountId";

        /// <summary>
        /// Subscribe first so account changes made while the initial alarms are being armed still
        /// re-arm their own alarm.
        /// </summary>
        public static void Start(IAccountMessagingCenter accountMessagingCenter)
        {
            Subscribe(accountMessagingCenter);
            StartReceiveMessageAlarmForAllAccounts();
        }

        internal static void Subscribe(IAccountMessagingCenter accountMessagingCenter)
        {
            accountMessagingCenter.Subscribe(OnChangedAccout);
        }

        static void OnChangedAccout(AccountEventValues ev)
        {
            HandleChangeAccount(new Content.ContextWrapper(Application.Context.ApplicationContext), GetIntent(), ev);
        }

        internal static void HandleChangeAccount(IContextWrapper contextWrapper, Intent intent, AccountEventValues ev)
        {
            ResetAlarmTime(contextWrapper, intent, ev.Account, ev.Type == AccountEventType.DeleteAccount);
        }

        /// <summary>
        /// Runs on a worker thread because loading accounts is async; the caller returns before any
        /// alarm is set.
        /// </summary>
        static void StartReceiveMessageAlarmForAllAccounts() =>
            Task.Run(async () => await SetNextAlarmTimeForAllAcountsAsync(
                new Content.ContextWrapper(Application.Context.ApplicationContext), GetIntent(), new AccountManager()));

        internal static async Task SetNextAlarmTimeForAllAcountsAsync(IContextWrapper contextWrapper, Intent intent, AccountManager accountManager)
        {
            // Accounts with no protocol or the in-app message protocol are never polled, so no
            // alarm is armed for them.
            var accounts = (await accountManager.GetAllAccountAsync()).Where(arg => arg.ProtocolType != ProtocolType.NULL);
            foreach (var account in accounts)
            {
                ResetAlarmTime(contextWrapper, intent, account);
            }
        }

        /// <summary>
        /// Always cancels the account's existing alarm first, so calling this repeatedly leaves at
        /// most one pending alarm per account.
        /// </summary>
        internal static void ResetAlarmTime(IContextWrapper contextWrapper, Intent intent, IAccount account, bool isStop = false)
        {
            var alarmManager = (AlarmManager)contextWrapper.GetSystemService(Context.AlarmService);

            // This is delightfully annoying, but Android considers the same intent to be equal if only its extras differ...
            // It looks like the only extra that is fundamentally different between each service is AccountId, so keep that check in the filter.
            // See https://stackoverflow.com/a/29085130 for more info.
            intent.PutExtra(ExtraAccountId, account.AccountId);

            // Android background interval allow minute more than account setting.
            // so background interval is setting, check message then re-alarm.

            var pendingIntent = PendingIntent.GetService((Context)contextWrapper.ApplicationContext.Context, account.AccountId, intent,
                                                         PendingIntentFlags.Immutable | PendingIntentFlags.CancelCurrent); // Android12 need FLAG_IMMUTABLE
            alarmManager.Cancel(pendingIntent);

            // A zero or negative interval, or a deleted account, leaves the alarm cancelled and
            // not re-armed.
            if (account.PollingInterval > 0 && !isStop)
            {
                // PollingInterval is added to elapsed milliseconds, so it is taken as
                // milliseconds: 300000 fires five minutes after now.
                alarmManager.SetExact(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + account.PollingInterval,
                                      pendingIntent);
            }
        }

        // NOTE api 26 or later android9 
        // does not work alarm by manifest define. but work by manual start of foreground service.
        //    see https://developer.android.com/about/versions/oreo/background#broadcasts
        //    see https://developer.android.com/reference/android/content/Intent#ACTION_BOOT_COMPLETED
        // but boot receiver can does not work because android9 does not boot background service including alarmmanager.
        // then manual start of foreground service can work anything.
        static Intent GetIntent() => new Intent(Application.Context, typeof(ReceiveNewMessageService)).SetAction(ActionKey);

        protected override void OnHandleIntent(Intent intent)
        {
            // The work runs outside the IntentService worker thread, so OnHandleIntent returns
            // before the sync finishes.
            Task.Run(() => ReceiveNewMessageAsync(new Content.ContextWrapper(Application.Context.ApplicationContext), intent, new CommonDataStore()));
        }

        internal async Task ReceiveNewMessageAsync(
                    IContextWrapper contextWrapper,
                    Intent intent,
                    CommonDataStore dataStore)
        {
            // Intents without this action, such as a bare service start, are ignored and arm
            // nothing.
            if (intent.Action != ActionKey)
            {
                return;
            }

            // A missing extra falls back to the default id of 0.
            var account = await dataStore.GetAccountAsync(GetAccountId(intent));

            DependencyManager.Instance.Container.Resolve<ISyncBehavior>().SyncPushReceived(account, default, TriggerType.Pull, null);

            // Reset alarm time, because of Force setting protected protocol alarm or background interval.
            ResetAlarmTime(contextWrapper, intent, account);
        }

        int GetAccountId(Intent intent, int accountId = default) => intent.GetIntExtra(ExtraAccountId, accountId);
    }
}
