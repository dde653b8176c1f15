/*
 * Two-state read-frequency marker, stored as 0 for NotOften and 1 for Often.
 */
namespace BelriVo.Core.DataStore
{
    public enum LikelyToBeRead
    {
        NotOften = 0,
        Often = 1
    }
}
