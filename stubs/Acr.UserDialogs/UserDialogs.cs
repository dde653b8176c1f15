// Stand-in for Acr.UserDialogs: not the real library; the loading indicator is shown through the current
// Xamarin.Forms page (its IsBusy indicator) instead of a native dialog.
using System;
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; private set; } = new FormsUserDialogs();

        /// <summary>The dialogs use the current Forms page, so the activity is not kept.</summary>
        public static void Init(object activity)
        {
            Instance = new FormsUserDialogs();
        }
    }

    internal class FormsUserDialogs : IUserDialogs
    {
        public IProgressDialog Loading(string title = null) => new BusyPage(CurrentPage(), title);

        // The page the user sees: the top modal, then down through navigation, flyout and tabs.
        internal static Page CurrentPage()
        {
            var page = Application.Current?.MainPage;
            page = page?.Navigation.ModalStack.LastOrDefault() ?? page;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation when navigation.CurrentPage != null:
                        page = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout when flyout.Detail != null:
                        page = flyout.Detail;
                        break;
                    case MasterDetailPage masterDetail when masterDetail.Detail != null:
                        page = masterDetail.Detail;
                        break;
                    case TabbedPage tabbed when tabbed.CurrentPage != null:
                        page = tabbed.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        class BusyPage : IProgressDialog
        {
            readonly Page _page;

            public BusyPage(Page page, string title)
            {
                _page = page;
                Console.WriteLine($"[UserDialogs] Loading: {title}");
                if (_page != null)
                    _page.IsBusy = true;
            }

            public void Dispose()
            {
                if (_page != null)
                    _page.IsBusy = false;
            }
        }
    }
}
