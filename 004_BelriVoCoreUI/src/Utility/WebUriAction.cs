/*
 * Action for any URI not handled as tel or mailto. It shows a sheet titled with the URI text,
 * offering cancel, open in browser, or copy. Opening goes through DeviceWrapper, and if that
 * throws, a message says no app was found. Value uses OriginalString, so the text is the string
 * that was parsed, not a normalized form.
 */
using System;
using BelriVo.Core.Utility;
using Prism.Navigation;
using Prism.Services;
using BelriVo.Core.UI.Resources;

namespace BelriVo.Core.UI.Utility
{
    public class WebUriAction : UriAction
    {
        public override string Value => Uri.OriginalString;

        public WebUriAction(Uri uri)
            : base(uri)
        {
        }

        protected override IActionSheetButton[] CreateButtons(INavigationService navigationService)
        {
            return new[]
            {
                ActionSheetButton.CreateCancelButton(AppResources.Cancel, () => { }),
                ActionSheetButton.CreateButton(AppResources.AddressActionOpenInBrowser, () => OpenUri(Uri)),
                ActionSheetButton.CreateButton(AppResources.AddressActionCopy, () => CopyAddressInfo(Value)),
            };
        }

        /// <summary>
        /// URIを開く
        /// </summary>
        /// <param name="uri"></param>
        protected virtual void OpenUri(Uri uri)
        {
            // The bare catch takes every exception type and shows only the no-app notification in
            // its place.
            try
            {
                new DeviceWrapper().OpenUri(uri);
            }
            catch
            {
                QLMessage.Show(AppResources.NotificationNoAppFound);
            }
        }
    }
}
