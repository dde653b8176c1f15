using DRARINIX.Backup;

namespace DRARINIX.Common.Droid
{
    internal interface IExportServiceSetupOperation
    {
        IVMessageExport CreateExportInstanceFromIntent(AndroidX.Work.Data data);
    }
}
