/*
 * Declares lookup of a resource string by its key.
 */
namespace BelriVo.Core.UI.Resources
{
    public interface IResourceGetter
    {
        string GetString(string key);
    }
}
