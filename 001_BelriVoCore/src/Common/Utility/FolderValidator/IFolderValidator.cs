/*
 * Contract for one asynchronous folder check that produces a FolderValidateResult.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Common.Utility.FolderValidator
{
    public interface IFolderValidator
    {
        Task<FolderValidateResult> ValidateAsync();
    }
}
