/*
 * Looks up a localized string by key through the IResourceGetter resolved from the shared
 * dependency container on each call.
 */
using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core.UI.Utility
{
    public static class ResourceUtil
    {
        public static string GetString(string key)
        {
            return DependencyManager.Instance.Container.Resolve<Resources.IResourceGetter>().GetString(key);
        }
    }
}
