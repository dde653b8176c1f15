/*
 * Forwards each check and the settings request to the `IBackgroundCommunicationRestriction`
 * implementation registered in the shared Unity container. It holds no state of its own.
 */
using Unity;

namespace BelriVo.Core.Common.Utility
{
    public class BackgroundCommunicationRestriction
    {
        public bool IsRestricted()
        {
            // The interface is resolved again on every call, so it must be registered before any
            // method is used. Otherwise Unity throws on resolution.
            return BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IBackgroundCommunicationRestriction>().IsRestricted();
        }


        public bool IsDataSaverEffective()
        {
            return BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IBackgroundCommunicationRestriction>().IsDataSaverEffective();
        }


        public bool IsRunningForeground()
        {
            return BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IBackgroundCommunicationRestriction>().IsRunningForeground();
        }

        public void ShowSettings()
        {
            BelriVo.Core.Dependency.DependencyManager.Instance.Container.Resolve<IBackgroundCommunicationRestriction>().ShowSettings();
        }
    }
}
