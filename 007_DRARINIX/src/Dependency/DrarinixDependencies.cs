/*
 * Registers the Drarinix implementations of the shared account, protocol task, data store, update
 * information, configuration and address validation services into the dependency manager's
 * container, as an extension method on DependencyManager.
 */
using BelriVo.Core;
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using DRARINIX.Behavior;
using DRARINIX.Common.Config;
using DRARINIX.Common.Protocol;
using Unity;
using Unity.Extension;
using BelriVo.Core.DataStore;
using BelriVo.Core.Common.Behavior;
using BelriVo.Core.Common.Config;

namespace DRARINIX.Dependency
{
    public static class DrarinixDependencies
    {
        public static void InjectDrarinixDependencies(this DependencyManager manager)
        {
            // Singleton instances are built once here, so every resolve returns the same object;
            // the lines using RegisterType instead map an interface to a type that the container
            // constructs.
            manager.Container.RegisterSingletonInstance<IAccountBehaviorResolver>(new DrarinixAccountBehaviorResolver());
            // The Drarinix task-list resolver goes through the wrapper, so consumers resolving
            // IProtocolTaskManager get the wrapper rather than the resolver itself.
            manager.Container.RegisterSingletonInstance<IProtocolTaskManager>(new ProtocolTaskManagerWrapper(new DrarinixProtocolTaskListsResolver()));
            manager.Container.RegisterType<IDataStoreFactory, DrarinixDataStoreFactory>();
            manager.Container.RegisterSingletonInstance<AbstractUpdateInformationBehavior>(new DrarinixUpdateInformationBehavor());
            manager.Container.RegisterType<IApplicationConfiguration, DrarinixApplicationConfiguration>();
            manager.Container.RegisterSingletonInstance<AddressValidatorFactory>(new DrarinixAddressValidatorFactory());
        }
    }
}
