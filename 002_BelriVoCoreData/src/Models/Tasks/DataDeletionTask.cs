using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.NetStandardStorage.Abstractions.Interfaces;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class DataDeletionTask
    {
        private IReadOnlyList<string> _ignoreList;
        private IFolder _root;

        public DataDeletionTask(IReadOnlyList<string> ignoreList)
        {
            _ignoreList = ignoreList;
            _root = LocalStorage.RootDirectory;
        }

        internal DataDeletionTask(IReadOnlyList<string> ignoreList, IFolder root)
        {
            _ignoreList = ignoreList;
            _root = root;
        }

        public Task<bool> Execute()
        {
            return Task.Run(() =>
            {
                // The deletion runs synchronously inside this task, so true is reported after it
                // finishes, and a deletion error fails the returned task.
                LocalStorage.DeleteFilesAndFoldersInDirectoryAsync(_root, _ignoreList);
                return true;
            });
        }
    }
}
