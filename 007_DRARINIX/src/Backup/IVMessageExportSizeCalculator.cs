/*
 * A single async call that computes the backup size and returns it as a VMessageExportSizeResult.
 */
using System.Threading.Tasks;

namespace DRARINIX.Backup
{
    public interface IVMessageExportSizeCalculator
    {
        /// <summary>
        /// バックアップサイズを計算する
        /// </summary>
        /// <returns>計算結果</returns>
        Task<VMessageExportSizeResult> CalcExportVMessageSizeAsync();
    }
}
