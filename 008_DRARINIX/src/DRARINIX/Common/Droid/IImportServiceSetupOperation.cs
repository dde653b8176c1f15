using DRARINIX.Backup;

namespace DRARINIX.Common.Droid
{
    internal interface IImportServiceSetupOperation
    {
        IVMessageImport CreateImportInstanceFromIntent(AndroidX.Work.Data data);
    }
}
