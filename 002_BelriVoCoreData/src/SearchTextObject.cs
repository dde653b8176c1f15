/*
 * Realm record holding searchable text for one message, keyed by MessageId, so each message keeps
 * at most one such record.
 */
using Realms;

namespace BelriVo.Core.Data
{
  [Preserve(AllMembers = true)]
  internal class SearchTextObject : RealmObject
  {
    [PrimaryKey]
    [Preserve]
    internal long MessageId { get; set; }
    /// <summary>
    /// 0:subject 1:body
    /// </summary>
    [Preserve]
    internal int ContentType { get; set; }
    [Preserve]
    internal string SearchText { get; set; }

    [Preserve]
    public SearchTextObject()
    {
    }

  }
}
