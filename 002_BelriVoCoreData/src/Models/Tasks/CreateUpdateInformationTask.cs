using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.Data.Models.Objects;
using Realms;
using System.Linq;
using System.Threading.Tasks;

namespace BelriVo.Core.Data.Models.Tasks
{
    /// <summary>Task to create a UpdateInformationData</summary>
    internal class CreateUpdateInformationTask
    {
        // ================================================================================
        // Variables
        // ================================================================================

        private UpdateInformationData _data; //!< Update Information to store

        // ================================================================================
        // Methods
        // ================================================================================

        /// <summary>Initialize a new instance of the <see cref="T:BelriVo.Core.Data.Models.Tasks.CreateUpdateInformationTask"/> class</summary>
        /// <param name="data">Data.</param>
        public CreateUpdateInformationTask(UpdateInformationData data)
        {
            _data = data;
        }

        /// <summary>Creates the task of updating the update information in realms.</summary>
        /// <returns>The async.</returns>
        internal Task<UpdateInformationData> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                return this.Execute();
            });
        }

        /// <summary>Updates the update information in realms.</summary>
        /// <returns>The updated information.</returns>
        internal UpdateInformationData Execute()
        {
            // Null data returns null without opening the database, so any stored record stays as
            // it is.
            if(_data == null)
            {
                return null;
            }

            // The database is opened inside this method, so the background thread used by
            // ExecuteAsync gets its own instance.
            using(var realm = new DefaultRealmFactory().GetInstance())
            {
                using(var transaction = realm.BeginWrite())
                {
                    // Only the first record found is removed, so exactly one remains only if at
                    // most one existed before.
                    UpdateInformationObject obj =  realm.All<UpdateInformationObject>().ToList().FirstOrDefault();
                    if(obj != null)
                    {
                        obj.RemoveFromRealm(realm);
                    }

                    realm.Add(new UpdateInformationObject(_data), false);

                    // The removal and the add commit together; an exception before this leaves the
                    // old record in place.
                    transaction.Commit();
                    return _data;
                }
            }
        }
    }
}
