/*
 * Holds a database file's path and signed size, and copies them into a DatabaseInformationData
 * with the size cast to an unsigned value.
 */
namespace BelriVo.Core.Data
{
    public class DatabaseInformationObject
    {
        internal string Path { get; set; }
        internal long Size { get; set; }

        internal DatabaseInformationData ToDatabaseInformationData()
        {
            return new DatabaseInformationData
            {
                Path = Path,
                Size = (ulong)Size,
            };
        }
    }
}
