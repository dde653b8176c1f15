/*
 * Stores and reads a few typed extras on an Intent under fixed key names, and exposes public
 * action strings for opening screens. Each setter writes its extra and returns the same Intent so
 * that calls can be chained. Each getter reads the extra back and falls back to a default when it
 * is absent.
 */
using Android.Content;

namespace BelriVo.Core.Droid.Extensions
{
    public static class IntentExtension
    {
        public const string ActionOpenDrafts = "com.lorsazo.android.action.OPEN_DRAFTS";
        public const string ActionOpenTop = "com.lorsazo.android.action.OPEN_TOP";
        public const string ActionOpenDetail = "com.lorsazo.android.action.OPEN_DETAIL";

        private const string ActionBaseName = "com.lorsazo.android.action.";
        private const string ExtraAccountId = "accountId";
        private const string ExtraMessageId = "messageId";
        private const string ExtraDataSaverDialogFlag = "dataSaverDialogFlag";
        private const string ExtraRestoreMailAccountFlag = "restoreMailAccountFlag";

        /// <summary>
        /// The value is stored as an int, so it must be read through GetAccountId (GetIntExtra); a
        /// long read of this key would not find an int and would return its default.
        /// </summary>
        public static Intent SetAccountId(this Intent intent, int accountId)
        {
            intent.PutExtra(ExtraAccountId, accountId);
            return intent;
        }

        public static int GetAccountId(this Intent intent, int defValue = 0)
        {
            return intent.GetIntExtra(ExtraAccountId, defValue);
        }

        /// <summary>
        /// Stored as a long to match GetLongExtra in GetMessageId; an int argument widens to long,
        /// so the read still succeeds.
        /// </summary>
        public static Intent SetMessageId(this Intent intent, long messageId)
        {
            intent.PutExtra(ExtraMessageId, messageId);
            return intent;
        }

        public static long GetMessageId(this Intent intent, long defValue = 0L)
        {
            return intent.GetLongExtra(ExtraMessageId, defValue);
        }

        /// <summary>
        /// These flags are only ever written as true; when the extra is absent the getters return
        /// false.
        /// </summary>
        public static Intent SetDataSaverDialogFlag(this Intent intent)
        {
            intent.PutExtra(ExtraDataSaverDialogFlag, true);
            return intent;
        }

        public static bool GetDataSaverDialogFlag(this Intent intent)
        {
            return intent.GetBooleanExtra(ExtraDataSaverDialogFlag, false);
        }

        public static Intent SetRestoreMailAccountFlag(this Intent intent)
        {
            intent.PutExtra(ExtraRestoreMailAccountFlag, true);
            return intent;
        }

        public static bool GetRestoreMailAccountFlag(this Intent intent)
        {
            return intent.GetBooleanExtra(ExtraRestoreMailAccountFlag, false);
        }
    }
}
