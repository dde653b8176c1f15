 /*
  * Wraps a profile icon record as an immutable object: the constructor copies four values out of a
  * DefinedProfileIconData, and ToDeinedProfileIconData builds a new data object from them.
  * Equality, hashing and the text form all use those same four values, so two instances built from
  * equal data compare equal and hash alike.
  */
 using System;
using BelriVo.Core.Data.Models.Data;

namespace BelriVo.Core.Common.DataStore.LocalStore
{
    public class LocalDefinedProfileIcon : IDefinedProfileIcon
    {
        public string Address { get; }
        public long LastModified { get; }
        public string LocalFileName { get; }
        public string ServerUrl { get; }

        /// <summary>
        /// Each value is read once here, so later changes to data do not show in this object, and a
        /// null data throws at the first read.
        /// </summary>
        public LocalDefinedProfileIcon(DefinedProfileIconData data)
        {
            Address = data.Address;
            LastModified = data.LastModified;
            LocalFileName = data.LocalFileName;
            ServerUrl = data.ServerUrl;
        }

        public DefinedProfileIconData ToDeinedProfileIconData()
        {
            return new DefinedProfileIconData()
            {
                Address = Address,
                LocalFileName = LocalFileName,
                ServerUrl = ServerUrl,
                LastModified = LastModified,
            };
        }

        /// <summary>
        /// Compares every field and expects a non-null argument, which the public Equals ensures
        /// before calling it.
        /// </summary>
        protected bool Equals(LocalDefinedProfileIcon other)
        {
            return string.Equals(Address, other.Address) && LastModified == other.LastModified &&
                   string.Equals(LocalFileName, other.LocalFileName) && string.Equals(ServerUrl, other.ServerUrl);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact runtime type match, so a derived-class instance never equals a
            // base instance even with the same values.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((LocalDefinedProfileIcon) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null string adds 0, and unchecked lets the multiply by 397 wrap on overflow
                // instead of throwing; with all strings null and LastModified 0 the result is 0.
                var hashCode = (Address != null ? Address.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ LastModified.GetHashCode();
                hashCode = (hashCode * 397) ^ (LocalFileName != null ? LocalFileName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (ServerUrl != null ? ServerUrl.GetHashCode() : 0);
                return hashCode;
            }
        }

        public override string ToString()
        {
            return
                $"{nameof(Address)}: {Address}, {nameof(LastModified)}: {LastModified}, {nameof(LocalFileName)}: {LocalFileName}, {nameof(ServerUrl)}: {ServerUrl}";
        }
    }
}
