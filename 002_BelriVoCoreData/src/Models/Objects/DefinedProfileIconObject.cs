/*
 * Stores a profile icon record as a Realm object: address, local file name, server URL and
 * modification time, copied to and from DefinedProfileIconData. The data constructor and
 * ToDefinedProfileIconData copy the same four fields in opposite directions, so a field added to
 * one must be added to the other.
 */
using Realms;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Data.Models.Objects
{
    [Preserve(AllMembers = true)]
    public class DefinedProfileIconObject : RealmObject
    {
        #region properties

        [Preserve]
        internal string Address        { get; set; }

        [Preserve]
        internal string LocalFileName  { get; set; }

        [Preserve]
        internal string ServerUrl      { get; set; }

        [Preserve]
        internal long   LastModified   { get; set; }

        #endregion

        #region constructor

        /// <summary>
        /// Parameterless constructor that Realm uses to create instances when it reads stored
        /// objects.
        /// </summary>
        [Preserve]
        internal DefinedProfileIconObject()
        {
        }

        internal DefinedProfileIconObject(DefinedProfileIconData data)
        {
            Address       = data.Address;
            LocalFileName = data.LocalFileName;
            ServerUrl     = data.ServerUrl;
            LastModified  = data.LastModified;
        }

        #endregion

        #region public methods

        internal DefinedProfileIconData ToDefinedProfileIconData()
        {
            return new DefinedProfileIconData
            {
                Address        = Address,
                LocalFileName  = LocalFileName,
                ServerUrl      = ServerUrl,
                LastModified   = LastModified
            };
        }

        #endregion
    }
}
