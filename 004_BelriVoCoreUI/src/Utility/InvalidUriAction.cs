/*
 * Action for a missing URI: Title and Value are empty, Uri stays null, and showing it displays a
 * plain alert with an invalid-address message and an OK button instead of an action sheet;
 * navigationService is ignored.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Prism.Services;

namespace BelriVo.Core.UI.Utility
{
    public class InvalidUriAction : IUriAction
    {
        public string Title { get; } = "";
        public string Value { get; } = "";
        public Uri Uri { get; }

        public Task ShowActionSheetAsync(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            return pageDialogService.DisplayAlertAsync(null, AppResources.InvalidAddressAction, AppResources.OK);
        }
    }
}
