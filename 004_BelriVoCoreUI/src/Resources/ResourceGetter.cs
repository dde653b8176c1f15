/*
 * Looks up localized strings in AppResources' culture, trying an override ResourceManager that a
 * subclass may supply before AppResources itself.
 */
using System.Globalization;
using System.Resources;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Resources
{
    public class ResourceGetter : IResourceGetter
    {
        private ResourceManager ResourceManager => AppResources.ResourceManager;

        protected CultureInfo CultureInfo => AppResources.Culture;

        public virtual ResourceManager CustomizeResourceManager => null;

        public virtual string GetString(string key)
        {
            if (CustomizeResourceManager != null)
            {
                var result = CustomizeResourceManager.GetString(key, CultureInfo);
                // A null result means the key is absent from the override, so the lookup falls
                // through. An empty string is returned as it is.
                if (result != null) return result;
            }

            return ResourceManager.GetString(key, CultureInfo);
        }
    }
}
