using Android.Content;

namespace DRARINIX.Common.Droid.InAppBackup
{
    public interface IInAppBackupContextWrapper
    {
        Context ApplicationContext { get; }

        void SendBroadcast(Context context, Intent intent);
    }
}
