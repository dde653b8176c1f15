/*
 * Picks a daily time for a message update and passes the delay to a background worker.
 * ScheduleDailyUpdateMessage loads the primary account and seeds a RandomGenerator with the hash
 * of that account's mail address. It then passes the generated time of day to
 * ActionOnNextTimeAtHour. That method turns the time into a millisecond delay from now, moving to
 * tomorrow if today's slot has passed. Subclasses only supply the broadcast receiver type.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Icu.Text;
using Android.Icu.Util;
using Android.Util;
using Java.Lang;
using BelriVo.Core;
using DRARINIX.Common.Account;
using DRARINIX.Common.Droid.UpdateMessage;

namespace DRARINIX.Common.Droid
{
    public abstract class AbstractMessageUpdateService_Android : IMessageUpdateService
    {
        private const string LogTag = "MessageUpdateService_Android";

        internal AccountManager AccountManager { get; set; }


        protected AbstractMessageUpdateService_Android()
        {
            // The property is still null when this constructor runs, so a new AccountManager is
            // created here. The internal setter lets code in the assembly replace it afterwards.
            AccountManager = AccountManager ?? new AccountManager();
        }

        // タイマーをスケジューリングする
        public async Task ScheduleDailyUpdateMessage()
        {
            var account = await DrarinixAccountRandomUseForSchedule();

            // With no primary account, nothing is scheduled and no earlier request is cancelled.
            if (account != null)
            {
                var generator = new RandomGenerator(new System.Random(account.MailAddress.GetHashCode()));
                var updateTime = generator.GenerateNextRequestableTime();

                ActionOnNextTimeAtHour(updateTime);
            }
        }

        /// <summary>
        /// スケジューラメソッド
        /// </summary>
        /// <returns></returns>
        internal async Task<IAccount> DrarinixAccountRandomUseForSchedule()
        {
            var account = await DrarinixAccountManager.GetPrimaryAccountAsync(AccountManager);
            return account;
        }

        internal void ActionOnNextTimeAtHour(TimeSpan updateTime)
        {
            // The intent targets the receiver type supplied by the subclass. Building the
            // PendingIntent with request code 0 and the same intent lets Cancel below clear an
            // alarm registered earlier with a matching intent.
            var intent = new Intent("DrarinixUpdateMessageReceiver.Action", null, Application.Context,
                ReceiverType());
            var alarmIntent = PendingIntent.GetBroadcast(Application.Context, 0, intent,
                PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent);
            var alarmManager = (AlarmManager) Application.Context.GetSystemService(Context.AlarmService);
            alarmManager.Cancel(alarmIntent);

            // The calendar starts at the current instant and gets the chosen hour, minute and
            // second on today's date. Its milliseconds stay as they were when the instance was
            // created.
            Calendar calendar =
                Calendar.GetInstance(ULocale.Japan);
            calendar.Set(CalendarField.HourOfDay, updateTime.Hours);
            calendar.Set(CalendarField.Minute, updateTime.Minutes);
            calendar.Set(CalendarField.Second, updateTime.Seconds);
            var now = DateTime.Now;
            DateTime scheduledTime = new DateTime(now.Year, now.Month, now.Day, updateTime.Hours,
                updateTime.Minutes,
                updateTime.Seconds);
            // If today's slot is already past, the calendar moves one day ahead. For example,
            // 08:30:15 checked at 10:00 becomes 08:30:15 tomorrow, about 22.5 hours away.
            if (scheduledTime.CompareTo(now) < 0)
            {
                calendar.Add(CalendarField.DayOfMonth, 1);
            }

            // Milliseconds from now to the target instant, used as the worker's initial delay.
            var initialDelay = calendar.TimeInMillis -
                               JavaSystem.CurrentTimeMillis();
            DrarinixUpdateMessageWorker.Start(Application.Context, initialDelay);
            Log.Info(LogTag, " Update message will action at " + calendar.Time);
        }


        protected abstract Type ReceiverType();
    }
}
