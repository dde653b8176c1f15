/*
 * Supplies the folder names used for analytics: Saved and QuarantineBox folders get fixed labels,
 * and every other folder type falls back to the base resolver's name.
 */
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.AnalyticsService;

namespace DRARINIX.AnalyticsService
{
    public class DrarinixAnalyticsFolderNameResolver : AnalyticsFolderNameResolver
    {
        public override string ResolvFolderName(IFolder folder)
        {
            switch (folder.FolderType)
            {
                case FolderType.Saved:
                    return "保存";
                case FolderType.QuarantineBox:
                    return "＃90日以前の受信メール";
                default:
                    return base.ResolvFolderName(folder);
            }
        }
    }
}
