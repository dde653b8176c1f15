/*
 * Three modes for expire-date handling: normal, move to trash, or none.
 */
namespace BelriVo.Core.Data
{
    public enum ExpireDateUsingType
    {
        Normal,
        MoveToTrash,
        None,
    }

}
