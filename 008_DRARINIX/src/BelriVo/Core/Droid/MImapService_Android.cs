/*
 * Subclasses MImapService without adding or overriding any members.
 */
using BelriVo.Core.LibraryAdapter.Protocol.MImap;

namespace BelriVo.Core.Droid
{
    public class MImapService_Android : MImapService
    {
    }
}
