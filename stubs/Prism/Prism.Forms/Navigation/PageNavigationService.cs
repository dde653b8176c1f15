// Stand-in for Prism (Prism.Forms, Prism.Navigation): not the real library; navigates Forms pages by registered name or URI
// ("/NavigationPage/MainPage" replaces the main page, "A/B?x=1" goes on from this service's page) and calls the
// INavigatingAware / INavigatedAware / IDestructible members of the pages and their view models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Behaviors;
using Prism.Common;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class PageNavigationService : INavigationService
    {
        private readonly IApplicationProvider _applicationProvider;
        private readonly IPageBehaviorFactory _pageBehaviorFactory;
        private readonly Func<string, object> _resolvePage;

        /// <summary>True while this class itself pushes or pops, so that a pop the device asked for can be told apart.</summary>
        internal static bool IsNavigating => _navigating > 0;

        private static int _navigating;

        public PageNavigationService(IApplicationProvider applicationProvider, IPageBehaviorFactory pageBehaviorFactory, Func<string, object> resolvePage)
        {
            _applicationProvider = applicationProvider;
            _pageBehaviorFactory = pageBehaviorFactory;
            _resolvePage = resolvePage;
        }

        /// <summary>The page whose view model holds this service; null for the application's own service.</summary>
        public Page Page { get; set; }

        public async Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            var segments = new Queue<string>(name.Split('/', StringSplitOptions.RemoveEmptyEntries));
            _navigating++;
            try
            {
                if (name.StartsWith("/"))
                {
                    var oldMainPage = _applicationProvider.MainPage;
                    var oldModals = oldMainPage?.Navigation.ModalStack.ToList();
                    await ProcessNavigation(null, segments, parameters, useModalNavigation, animated);
                    if (oldMainPage != null)
                    {
                        foreach (var modal in oldModals.AsEnumerable().Reverse())
                        {
                            PageUtilities.DestroyPage(modal);
                        }
                        PageUtilities.DestroyPage(oldMainPage);
                    }
                }
                else
                {
                    await ProcessNavigation(Page ?? _applicationProvider.MainPage, segments, parameters, useModalNavigation, animated);
                }
            }
            finally
            {
                _navigating--;
            }
        }

        private async Task ProcessNavigation(Page currentPage, Queue<string> segments, NavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            if (segments.Count == 0)
            {
                return;
            }
            var segment = segments.Dequeue();
            var nextPage = CreatePage(segment);
            // A NavigationPage or MasterDetailPage gets the pages named after it put inside before it is shown;
            // the pages named after any other page are opened from it once it is shown.
            var isContainer = nextPage is NavigationPage || nextPage is MasterDetailPage;
            if (isContainer)
            {
                await ProcessNavigation(nextPage, segments, parameters, false, animated);
            }

            Func<Task> show;
            Page fromPage = currentPage == null ? null : PageUtilities.GetOnNavigatedToTarget(currentPage);
            Page replacedDetail = null;
            switch (currentPage)
            {
                case null:
                    var mainPage = _applicationProvider.MainPage;
                    fromPage = PageUtilities.GetCurrentPage(mainPage);
                    show = async () =>
                    {
                        while (mainPage?.Navigation.ModalStack.Count > 0)
                        {
                            await mainPage.Navigation.PopModalAsync(false);
                        }
                        _applicationProvider.MainPage = nextPage;
                    };
                    break;
                case MasterDetailPage masterDetail when useModalNavigation != true:
                    replacedDetail = masterDetail.Detail;
                    show = () =>
                    {
                        masterDetail.Detail = nextPage;
                        masterDetail.IsPresented = false;
                        return Task.CompletedTask;
                    };
                    break;
                case NavigationPage navigationPage when useModalNavigation != true && !(nextPage is NavigationPage):
                    show = () => navigationPage.PushAsync(nextPage, animated && navigationPage.CurrentPage != null);
                    break;
                default:
                    var modal = useModalNavigation ?? (nextPage is NavigationPage || !HasNavigationPageParent(currentPage));
                    show = () => modal ? currentPage.Navigation.PushModalAsync(nextPage, animated) : currentPage.Navigation.PushAsync(nextPage, animated);
                    break;
            }

            var segmentParameters = GetSegmentParameters(segment, parameters, NavigationMode.New);
            OnNavigatingTo(nextPage, segmentParameters);
            await show();
            if (fromPage != null)
            {
                PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(fromPage, a => a.OnNavigatedFrom(segmentParameters));
            }
            OnNavigatedTo(nextPage, segmentParameters);
            if (replacedDetail != null)
            {
                PageUtilities.DestroyPage(replacedDetail);
            }

            if (!isContainer)
            {
                await ProcessNavigation(nextPage, segments, parameters, useModalNavigation, animated);
            }
        }

        public async Task GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            var mainPage = _applicationProvider.MainPage;
            var page = Page ?? PageUtilities.GetCurrentPage(mainPage);
            var navigationPage = GetNavigationPageParent(page);
            var modal = useModalNavigation ?? !(navigationPage?.Navigation.NavigationStack.Count > 1);
            var modalStack = mainPage.Navigation.ModalStack;
            if (modal && modalStack.Count == 0)
            {
                return;
            }

            Page popped;
            Page target;
            _navigating++;
            try
            {
                if (modal)
                {
                    popped = await page.Navigation.PopModalAsync(animated);
                    target = PageUtilities.GetCurrentPage(mainPage);
                }
                else
                {
                    var stack = navigationPage.Navigation.NavigationStack;
                    target = stack[stack.Count - 2];
                    popped = await navigationPage.PopAsync(animated);
                }
            }
            finally
            {
                _navigating--;
            }

            if (popped != null)
            {
                var segmentParameters = GetSegmentParameters(null, parameters, NavigationMode.Back);
                PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(page, a => a.OnNavigatedFrom(segmentParameters));
                OnNavigatedTo(target, segmentParameters);
                PageUtilities.DestroyPage(popped);
            }
        }

        /// <summary>Lifecycle calls for a page that left a NavigationPage without this service (the device's back button).</summary>
        internal static void OnSystemGoBack(Page popped, Page target)
        {
            var segmentParameters = GetSegmentParameters(null, null, NavigationMode.Back);
            PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(popped, a => a.OnNavigatedFrom(segmentParameters));
            OnNavigatedTo(target, segmentParameters);
            PageUtilities.DestroyPage(popped);
        }

        private Page CreatePage(string segment)
        {
            var name = segment.Split('?')[0];
            var page = _resolvePage(name) as Page ?? throw new InvalidOperationException($"No page is registered for navigation as '{name}'.");
            if (ViewModelLocator.GetAutowireViewModel(page) == null)
            {
                ViewModelLocator.SetAutowireViewModel(page, true);
            }
            _pageBehaviorFactory.ApplyPageBehaviors(page);
            return page;
        }

        /// <summary>A fresh set: the segment's query values, then the caller's parameters.</summary>
        private static NavigationParameters GetSegmentParameters(string segment, NavigationParameters parameters, NavigationMode mode)
        {
            var at = segment?.IndexOf('?') ?? -1;
            var result = new NavigationParameters(at < 0 ? null : segment.Substring(at + 1)) { NavigationMode = mode };
            foreach (var pair in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
            {
                result.Add(pair.Key, pair.Value);
            }
            return result;
        }

        private static void OnNavigatingTo(Page page, NavigationParameters parameters)
        {
            PageUtilities.InvokeViewAndViewModelAction<INavigatingAware>(page, a => a.OnNavigatingTo(parameters));
            if (page is TabbedPage tabbed)
            {
                foreach (var child in tabbed.Children)
                {
                    PageUtilities.InvokeViewAndViewModelAction<INavigatingAware>(child, a => a.OnNavigatingTo(parameters));
                }
            }
        }

        private static void OnNavigatedTo(Page page, NavigationParameters parameters)
        {
            PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(page, a => a.OnNavigatedTo(parameters));
            if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
            {
                PageUtilities.InvokeViewAndViewModelAction<INavigatedAware>(tabbed.CurrentPage, a => a.OnNavigatedTo(parameters));
            }
        }

        private static bool HasNavigationPageParent(Page page) => GetNavigationPageParent(page) != null;

        /// <summary>The NavigationPage holding the page, looking through a TabbedPage that holds it.</summary>
        private static NavigationPage GetNavigationPageParent(Page page) => page?.Parent switch
        {
            NavigationPage navigationPage => navigationPage,
            TabbedPage tabbed => GetNavigationPageParent(tabbed),
            _ => null,
        };
    }
}
