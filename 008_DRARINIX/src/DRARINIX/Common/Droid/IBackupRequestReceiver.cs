using Android.Content;
using Android.OS;

namespace DRARINIX.Common.Droid
{
    public interface IBackupRequestReceiver
    {
        void CancelExportWork(Context context);

        void CancelImportWork(Context context);

        void EnqueueWork(Context context, Intent intent);

        void GetExportLastModified(Intent intent);

        void NotifyExportCancel(Context context, Intent intent);

        void NotifyImportCancel(Context context, Intent intent);

        void HandleExportDialogInfo(BroadcastReceiver context, Bundle bundle);
    }
}
