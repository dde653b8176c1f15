/*
 * Adds a container extension that registers an instance as the single value for a type, first
 * clearing any value already held for that type.
 */
using Unity;
using System.Linq;

namespace BelriVo.Core.Dependency
{
    public static class Extensions
    {
        public static IUnityContainer RegisterSingletonInstance<TInterface>(this IUnityContainer container, TInterface instance)
        {
            if(container.IsRegistered<TInterface>())
            {
                // Every existing registration of exactly TInterface has its lifetime manager's
                // stored value removed, then RegisterInstance registers the new instance for later
                // resolves.
                var registrations = container.Registrations.Where(p => p.RegisteredType == typeof(TInterface));

                foreach (var registration in registrations)
                {
                    registration.LifetimeManager?.RemoveValue();
                }
            }

            return container.RegisterInstance(instance);
        }
    }
}
