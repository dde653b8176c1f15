/*
 * Records the local file name for the profile icon of one address. Execute sets LocalFileName on
 * every stored icon record whose address matches exactly, inside one write transaction. It returns
 * the data of the last record it updated.
 */
using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    public class RegisterDefinedProfileIconFileTask
    {
        private readonly string _address;
        private readonly string _fileName;

        public RegisterDefinedProfileIconFileTask(
            string address,
            string fileName)
        {
            _address = address;
            _fileName = fileName;
        }

        public async Task<DefinedProfileIconData> ExcecuteAsync()
        {
            return await Task.Run(() => Execute(_address, _fileName));
        }

        internal DefinedProfileIconData Execute(
            string address,
            string fileName)
        {
            using (var realm = new DefaultRealmFactory().GetInstance())
            using (var transaction = realm.BeginWrite())
            {
                // Stays null when no record has the address, and the transaction still commits
                // with no changes.
                DefinedProfileIconData data = null;

                foreach (var obj in realm.All<DefinedProfileIconObject>().Where(obj => obj.Address == address))
                {
                    obj.LocalFileName = fileName;

                    data = obj.ToDefinedProfileIconData();
                }
                transaction.Commit();

                return data;
            }
        }
    }
}
