/*
 * Loads the stored update-information record on a background task and converts it to its data
 * form. It returns null when no record is stored; when several exist, the first in the loaded list
 * is used.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class GetUpdateInformationTask
    {
        internal Task<Data.UpdateInformationData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // 重い処理
                return Execute();
            });
        }

        internal Data.UpdateInformationData Execute()
        {
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {
                var settingObject = realmWrapper.All<UpdateInformationObject>().ToList().FirstOrDefault();
                return settingObject?.ToUpdateInformationData();
            }
        }
    }

}
