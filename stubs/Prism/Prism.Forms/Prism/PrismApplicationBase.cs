// Stand-in for Prism (Prism.Forms): not the real library; the Forms application that sets up view-model location,
// registrations and the first navigation, and tells the shown page of sleep and resume.
using System;
using Prism.AppModel;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        /// <summary>The application's own navigation service: relative names go on from the main page.</summary>
        protected INavigationService NavigationService { get; set; }

        /// <summary>Called by the container's application class once its container can be built.</summary>
        protected void InitializeInternal()
        {
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        /// <summary>Builds the container, makes the registrations and sets NavigationService.</summary>
        protected abstract void Initialize();

        protected abstract void OnInitialized();

        /// <summary>The view model of a view, built by the container; a page's view model gets a navigation service of that page.</summary>
        protected abstract object ResolveViewModel(object view, Type viewModelType);

        protected virtual void ConfigureViewModelLocator() =>
            ViewModelLocationProvider.SetDefaultViewModelFactory(ResolveViewModel);

        protected override void OnResume()
        {
            base.OnResume();
            PageUtilities.InvokeViewAndViewModelAction<IApplicationLifecycleAware>(PageUtilities.GetCurrentPage(MainPage), a => a.OnResume());
        }

        protected override void OnSleep()
        {
            base.OnSleep();
            PageUtilities.InvokeViewAndViewModelAction<IApplicationLifecycleAware>(PageUtilities.GetCurrentPage(MainPage), a => a.OnSleep());
        }
    }
}
