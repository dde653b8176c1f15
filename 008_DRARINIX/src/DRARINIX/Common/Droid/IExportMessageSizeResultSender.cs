using Android.Content;
using DRARINIX.Backup;

namespace DRARINIX.Common.Droid
{
    public interface IExportMessageSizeResultSender
    {
        Intent NotifyResult(Context context, string packageName, string className, VMessageExportSizeResult exportSizeResult);
    }
}
