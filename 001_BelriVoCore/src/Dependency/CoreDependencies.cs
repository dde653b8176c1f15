/*
 * Registers the core services in the shared Unity container. Most entries are instances created
 * here and then reused for every resolve, while IDataStoreFactory and IApplicationConfiguration
 * are mapped to types that Unity creates on demand. DependencyManager.Initialize must run before
 * this method, since Container throws until it has.
 */
using BelriVo.Core.Common.Account;
using BelriVo.Core.Common.Provider;
using BelriVo.Core.DataStore;
using BelriVo.Core.Protocol;
using BelriVo.Core.Common.Utility.FolderValidator;
using BelriVo.Core.Common.Config;
using Unity;
using BelriVo.Core.Behavior;
using BelriVo.Core.Common.Behavior;

namespace BelriVo.Core.Dependency
{
    public static class CoreDependencies
    {
        /// <summary>
        /// Running this method again replaces the earlier singleton instances through
        /// RegisterSingletonInstance instead of adding duplicates.
        /// </summary>
        public static void InjectCommonDependencies(this DependencyManager manager)
        {
            manager.Container.RegisterSingletonInstance<IAccountBehaviorResolver>(new AccountBehaviorResolver());
            manager.Container.RegisterSingletonInstance<IMessageServiceProviderResolver>(new MessageServiceProviderResolver());
            manager.Container.RegisterSingletonInstance<IAccountAccessTokenCache>(new AccountAccessTokenCache());
            // Registered by type with no lifetime manager, so Unity's default gives a new
            // DefaultDataStoreFactory on every resolve.
            manager.Container.RegisterType<IDataStoreFactory, DefaultDataStoreFactory>();
            // The task manager is built once here around one DefaultProtocolTaskListsResolver,
            // which is the one every resolve of IProtocolTaskManager then shares.
            manager.Container.RegisterSingletonInstance<IProtocolTaskManager>(new ProtocolTaskManagerWrapper(new DefaultProtocolTaskListsResolver()));
            manager.Container.RegisterSingletonInstance<AddressValidatorFactory>(new DefaultAddressValidatorFactory());
            manager.Container.RegisterSingletonInstance<IFolderValidatorFactory>(new DefaultFolderValidatorFactory());
            manager.Container.RegisterSingletonInstance<ISyncBehavior>(new SyncBehaviorWrapper());
            manager.Container.RegisterSingletonInstance<AbstractUpdateInformationBehavior>(new UpdateInformationBehavor());
            manager.Container.RegisterType<IApplicationConfiguration, ApplicationConfiguration>();
        }
    }
}
