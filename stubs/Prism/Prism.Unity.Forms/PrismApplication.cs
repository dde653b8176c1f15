// Stand-in for Prism (Prism.Unity.Forms, Prism.Unity): not the real library; the Prism application on a Unity container.
using System;
using Prism.Behaviors;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    /// <summary>Registrations of the platform (Android) project, made before the application's own.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IUnityContainer container);
    }

    public abstract class PrismApplication : PrismApplicationBase
    {
        private readonly IPlatformInitializer _platformInitializer;

        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            _platformInitializer = initializer;
            InitializeInternal();
        }

        public IUnityContainer Container { get; protected set; }

        /// <summary>The application's registrations: pages by RegisterTypeForNavigation, services by RegisterType.</summary>
        protected abstract void RegisterTypes();

        protected override void Initialize()
        {
            Container = new UnityContainer();
            Container.RegisterType<IApplicationProvider, ApplicationProvider>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IPageBehaviorFactory, PageBehaviorFactory>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IPageDialogService, PageDialogService>();
            Container.RegisterFactory<INavigationService>(c => CreateNavigationService(null));
            _platformInitializer?.RegisterTypes(Container);
            NavigationService = CreateNavigationService(null);
            RegisterTypes();
        }

        protected override object ResolveViewModel(object view, Type viewModelType) => view is Page page
            ? Container.Resolve(viewModelType, new DependencyOverride<INavigationService>(CreateNavigationService(page)))
            : Container.Resolve(viewModelType);

        private INavigationService CreateNavigationService(Page page) =>
            new PageNavigationService(Container.Resolve<IApplicationProvider>(), Container.Resolve<IPageBehaviorFactory>(), name => Container.Resolve<object>(name))
            {
                Page = page,
            };
    }

    public static class UnityExtensions
    {
        /// <summary>Registers the page for navigation under its class name, or the name given. A page with a parameterless
        /// constructor is built with it, so that Unity does not fill NavigationPage(Page root) with a blank page.</summary>
        public static IUnityContainer RegisterTypeForNavigation<TView>(this IUnityContainer container, string name = null) where TView : Page =>
            typeof(TView).GetConstructor(Type.EmptyTypes) != null
                ? container.RegisterType<object, TView>(name ?? typeof(TView).Name, new InjectionConstructor())
                : container.RegisterType<object, TView>(name ?? typeof(TView).Name);
    }
}
