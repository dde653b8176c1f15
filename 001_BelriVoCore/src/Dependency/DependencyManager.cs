/*
 * Holds the process-wide Unity container behind a static Instance. Initialize creates the
 * container exactly once, and the Container getter throws until it has run, so callers check
 * IsInitialized or make sure Initialize runs first.
 */
using System;
using Unity;

namespace BelriVo.Core.Dependency
{
    public class DependencyManager
    {
        public static DependencyManager Instance { get; } = new DependencyManager();

        private UnityContainer _container;

        public UnityContainer Container
        {
            get
            {
                // Reading the container before Initialize throws rather than creating it lazily.
                if(_container == null)
                {
                    throw new InvalidOperationException("This class is not initialized yet.");
                }
                return _container;
            }
            private set => _container = value;
        }

        /// <summary>
        /// A second call throws instead of replacing the container, so registrations made earlier
        /// are never lost.
        /// </summary>
        public void Initialize()
        {
            if(_container != null)
            {
                throw new InvalidOperationException("This class is already initialized.");
            }
            _container = new UnityContainer();
        }

        public bool IsInitialized()
        {
            return _container != null;
        }
    }
}
