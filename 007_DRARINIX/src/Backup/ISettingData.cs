/*
 * File helpers for backup settings: write JSON under a root path, read a file's bytes, and clean a
 * folder.
 */
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    public interface ISettingData
    {
        Task<int> CreateJsonFile(string rootPath, string jsonString);

        byte[] ReadFile(string path);

        Task CleanFolder(string dirName);
    }
}
