/*
 * Declares a URI action with a title, a value and a Uri, shown as an action sheet through Prism
 * services. It also declares a factory that creates one from an account and a Uri.
 */
using System;
using System.Threading.Tasks;
using Prism.Navigation;

using Prism.Services;

namespace BelriVo.Core.UI.Utility
{
    public interface IUriAction
    {
        string Title { get; }
        string Value { get; }
        Uri Uri { get; }

        Task ShowActionSheetAsync(INavigationService navigationService, IPageDialogService pageDialogService);
    }

    public interface IUriActionFactory
    {
        IUriAction NewInstance(IAccount account, Uri uri);
    }
}
