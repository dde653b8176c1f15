/*
 * Pairs a data-store folder with the name shown for it; only the name can be changed after
 * construction.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.Models
{
    public class FolderItemModel
    {
        public IFolder Folder { get; }
        public string FolderName { get; set; }
        
        public FolderItemModel(IFolder folder, string folderName)
        {
            Folder = folder;
            FolderName = folderName;
        }

        internal FolderItemModel() { }
    }
}
