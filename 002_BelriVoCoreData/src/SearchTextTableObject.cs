/*
 * Realm record identified by SearchTableId, whose Owners are computed from the MessageObject
 * records that point to it through SearchTable.
 */
using System.Linq;
using Realms;

namespace BelriVo.Core.Data
{
  [Preserve(AllMembers = true)]
  internal class SearchTextTableObject : RealmObject
  {
    [PrimaryKey]
    [Preserve]
    internal int SearchTableId { get; set; }

    [Preserve]
    [Backlink(nameof(MessageObject.SearchTable))]
    public IQueryable<MessageObject> Owners { get; }

    [Preserve]
    public SearchTextTableObject()
    {
    }
  }
}
