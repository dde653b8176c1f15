/*
 * Contract for asynchronously copying a file between paths, returning a bool.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility
{
    public interface IFileUtil
    {
        Task<bool> CopyFileAsync(string sourcePath, string destPath);
    }
}
