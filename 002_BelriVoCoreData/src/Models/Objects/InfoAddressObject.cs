/*
 * Realm object holding a single info address string, set from the constructor argument; the empty
 * preserved constructor lets Realm build instances when it reads them.
 */
using Realms;

namespace BelriVo.Core.Data.Models.Objects
{
    [Preserve(AllMembers = true)]
	internal class InfoAddressObject : RealmObject
	{
        #region properties

        [Preserve]
		internal string InfoAddress { get; set; }
		
		#endregion

		#region constructor

        [Preserve]
        internal InfoAddressObject()
        {
        }

        internal InfoAddressObject(string infoAddressData)
        {
            InfoAddress  = infoAddressData;
		}

		#endregion
    }
}
