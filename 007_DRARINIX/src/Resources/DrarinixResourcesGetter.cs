/*
 * Gives the base ResourceGetter the DRARINIX resource manager, with its culture copied from
 * AppResources when each instance is constructed.
 */
using BelriVo.Core.UI.Resources;
using System.Resources;

namespace DRARINIX.Resources
{
    public class DrarinixResourcesGetter : ResourceGetter
    {
        public DrarinixResourcesGetter()
        {
            DrarinixResources.Culture = AppResources.Culture;
        }

        public override ResourceManager CustomizeResourceManager => DrarinixResources.ResourceManager;
    }
}
