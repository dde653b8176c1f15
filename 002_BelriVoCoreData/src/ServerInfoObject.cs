/*
 * Realm record of fetch progress held as UID values, a flag for messages remaining on the server,
 * and the latest user id, all starting at zero or false.
 */
using Realms;

namespace BelriVo.Core.Data
{
  [Preserve(AllMembers = true)]
  public class ServerInfoObject : RealmObject
  {
    [Preserve]
    public long FetchingUid { get; set; }
    [Preserve]
    public long UnFetchedUid { get; set; }
    [Preserve]
    public long LatestReceivedUid { get; set; }
    [Preserve]
    public bool IsRestMsgOnServer { get; set; }
    [Preserve]
    public long LatestUserId { get; set; }

    [Preserve]
    public ServerInfoObject()
    {
    }
  }
}
