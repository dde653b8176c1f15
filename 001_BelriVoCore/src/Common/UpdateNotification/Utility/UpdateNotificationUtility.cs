/*
 * Supplies update-request inputs resolved from the dependency container: the update behavior, an
 * MD5 digest of the device model name, and the app's internal version.
 */
using Unity;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using System.Text;

namespace BelriVo.Core.Common.UpdateNotification.Utility
{
    public class UpdateNotificationUtility : IUpdateNotificationUtility
    {
        public AbstractUpdateInformationBehavior GetUpdateInformationBehavior()
        {
            return DependencyManager.Instance.Container.Resolve<AbstractUpdateInformationBehavior>();
        }

        public string GetModelHashValue()
        {
            string modelName = DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>().GetModelName();
            // The model name is encoded as UTF-8 before hashing, so the digest depends on those
            // exact bytes.
            var modelNameByte = Encoding.UTF8.GetBytes(modelName);
            return DependencyManager.Instance.Container.Resolve<IMDUtil>().MakeMD5Digest(modelNameByte);
        }

        public string GetVersionCode()
        {
            return DependencyManager.Instance.Container.Resolve<IApplicationInformationUtil>().GetInternalVersion();
        }
    }
}
