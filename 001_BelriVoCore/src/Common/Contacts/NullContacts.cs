/*
 * Contacts source that always returns a new empty array, never null.
 */
using System.Collections.Generic;

namespace BelriVo.Core.Common.Contacts
{
    public class NullContacts : IContacts
    {
        public IEnumerable<IContact> GetAllContacts()
        {
            return new IContact[] { };
        }
    }
}
