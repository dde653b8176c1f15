using Android.Content;

namespace DRARINIX.Common.Droid.Backup
{
    public interface IBackupSizeCheckContextWrapper
    {
        Context ApplicationContext { get; }

        string PackageName { get; }

        void SendBroadcast(Intent intent);
    }
}
