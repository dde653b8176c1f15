/*
 * Shows an HTML page passed in through navigation parameters in a web view and returns the URL of
 * a clicked link to the previous page. On first navigation it also fills the search text with the
 * device's line-1 phone number, or an empty string when that lookup throws.
 */
using BelriVo.Core.Common.Utility;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.Dependency;
using Prism.Events;
using Prism.Navigation;
using Reactive.Bindings;
using System;
using Unity;
using Xamarin.Forms;
using DRARINIX.Extensions;

namespace DRARINIX.ViewModels
{
    public class SimpleWebAuthPageViewModel : CustomNavigationViewModelBase, INavigationAware
    {
        public ReactiveProperty<WebViewSource> DataSource { get; } = new ReactiveProperty<WebViewSource>();
        public ReactiveProperty<string> SearchText { get; } = new ReactiveProperty<string>();

        public Command<string> LinkClickedCommand { get; }

        public SimpleWebAuthPageViewModel(
            INavigationService navigationService) : base(navigationService)
        {
            LinkClickedCommand = new Command<string>(OnLinkClicked);
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // Only a new navigation loads the page, so coming back to this page keeps the current
            // content and search text.
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                SearchText.Value = GetTelNumber();
                var url = parameters.GetBaseUrl();
                var data = parameters.GetData();
                DataSource.Value = new HtmlWebViewSource() { BaseUrl = url, Html = data };
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
        }

        /// <summary>
        /// The clicked URL is not opened here; it is placed in the parameters handed to the page
        /// being returned to.
        /// </summary>
        private void OnLinkClicked(string url)
        {
            var parameters = new NavigationParameters().SetUrl(url);
            NavigationService.GoBackAsync(parameters, animated: true);
        }

        private string GetTelNumber()
        {
            try
            {
                // Any failure resolving the utility or reading the number yields an empty string
                // instead of an exception.
                return DependencyManager.Instance.Container.Resolve<IDeviceInformationUtil>().GetLine1Number();
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
