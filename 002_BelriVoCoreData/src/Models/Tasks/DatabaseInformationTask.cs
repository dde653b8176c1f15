/*
 * Reports the default Realm database's file path and size. Execute opens the realm to read its
 * file path, then opens that file read-only through LocalStorage to take its length. Any failure
 * in that step returns data with Path and Size left unset.
 */
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class DatabaseInformationTask
    {
        internal async Task<DatabaseInformationData> ExecuteAsync()
        {
            return await Task.Run(() => Execute());
        }

        internal DatabaseInformationData Execute()
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            {
                string path = realm.GetRealmFilePath();

                DatabaseInformationObject dbInfo = new DatabaseInformationObject();

                // Blocking on Result runs the async file lookup synchronously, while the realm is
                // still open.
                return Task.Run(async () => {
                    try
                    {
                        using (var stream = (await LocalStorage.GetFileAsync(path, false)).Open(System.IO.FileAccess.Read))
                        {
                            dbInfo.Path = path;
                            dbInfo.Size = stream.Length;
                            return dbInfo.ToDatabaseInformationData();
                        }
                    }
                    catch
                    {
                    }
                    return dbInfo.ToDatabaseInformationData();
                }).Result;
            }
        }
    }
}
