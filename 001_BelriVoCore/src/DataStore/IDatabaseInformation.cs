using BelriVo.Core.Data;

namespace BelriVo.Core.DataStore
{
    /// <summary>
    /// Read-only view of the database file's path and size.
    /// </summary>
    public interface IDatabaseInformation
    {
        /// <summary>
        /// DBの保持するパス情報
        /// </summary>
        string Path { get; }

        /// <summary>
        /// DBの容量
        /// </summary>
        ulong Size { get; }

        /// <summary>
        /// ModelをDataへ変換
        /// </summary>
        DatabaseInformationData ToDatabaseInformationData();
    }
}
