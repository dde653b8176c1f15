/*
 * Declares lookups that return profile icon bytes for addresses and the default icon bytes.
 */
using System.Collections.Generic;

using BelriVo.Core.DataStore;

namespace BelriVo.Core.UI.ProfileIcon
{
    public interface IProfileIconService
    {
        byte[] FindProfileIconData(IList<IAddress> addresses);
        byte[] GetDefaultProfileIconData();
    }
}
