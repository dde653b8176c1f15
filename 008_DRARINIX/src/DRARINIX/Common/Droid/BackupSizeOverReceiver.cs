/*
 * Receives the broadcast that a backup file is too large and shows a message on each registered
 * dialog host. Hosts sit in the static CallbackRefs list as weak references, so a host that has
 * been collected is skipped. The list is not pruned here. An int extra gives the size-over kind,
 * which selects the resource message shown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;
using BelriVo.Core.UI;
using DRARINIX.Resources;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// メール移送:インポートファイルサイズ超過受信レシーバ
    /// </summary>
    public class BackupSizeOverReceiver : BroadcastReceiver
    {
        public const string ClassName = "com.drarinix.android.auemail.BackupSizeOverReceiver";

        public const string ExtraSizeOverType = "size_over_type";

        /// <summary>
        /// メッセージダイアログ用コンテキスト参照
        /// </summary>
        public static List<WeakReference<IMessageDialog>> CallbackRefs { get; } = new List<WeakReference<IMessageDialog>>();

        private const string LogTag = "BackupSizeOverReceiver";
        public override void OnReceive(Context context, Intent intent)
        {
            var sizeOverType = GetSizeOverTypeFromIntent(intent);

            // Every live host gets the same message, so two registered hosts show two dialogs.
            foreach (var callbackRef in CallbackRefs)
            {
                if (callbackRef.TryGetTarget(out var callback))
                {
                    ShowMessageDialog(callback, sizeOverType);
                }
            }
        }

        internal virtual void ShowMessageDialog(IMessageDialog context, BackupSizeOverType sizeOverType)
        {
            string message = null;
            switch (sizeOverType)
            {
                case BackupSizeOverType.MustReduceMailDataSize:
                    message = DrarinixResources.BackupSizeOverDialogMessage;
                    break;
                case BackupSizeOverType.ShouldReduceMailDataSize:
                    message = DrarinixResources.BackupSizeOverDialogMessageForAuCloud;
                    break;
            }
            context.ShowMessageDialog(message);
        }

        internal static BackupSizeOverType GetSizeOverTypeFromIntent(Intent intent)
        {
            // A missing extra counts as ShouldReduceMailDataSize. An int with no matching member
            // is still cast, falls through the switch, and passes a null message on.
            var sizeOverInt = intent.GetIntExtra(ExtraSizeOverType, (int)BackupSizeOverType.ShouldReduceMailDataSize);
            return (BackupSizeOverType)Enum.ToObject(typeof(BackupSizeOverType), sizeOverInt);
        }
    }
}
