/*
 * Base for URI actions. It holds the URI, makes Title default to Value, and shows an action sheet
 * from the buttons a subclass supplies through CreateButtons. Its helpers resolve the phone-call
 * or clipboard service from the dependency container only when a button runs them.
 */
using System;
using System.Threading.Tasks;
using BelriVo.Core.Dependency;
using BelriVo.Core.Services;
using BelriVo.Core.UI.Resources;
using Prism.Navigation;
using Prism.Services;
using Unity;

namespace BelriVo.Core.UI.Utility
{
    public abstract class UriAction : IUriAction
    {
        public virtual string Title => Value;
        public abstract string Value { get; }
        public Uri Uri { get; }

        public UriAction(Uri uri)
        {
            Uri = uri;
        }

        public virtual Task ShowActionSheetAsync(INavigationService navigationService, IPageDialogService pageDialogService)
        {
            // CreateButtons runs on every show, so the button set is rebuilt each time.
            return pageDialogService.DisplayActionSheetAsync(Title, CreateButtons(navigationService));
        }

        protected abstract IActionSheetButton[] CreateButtons(INavigationService navigationService);

        protected virtual void CallPhone(string phone)
        {
            DependencyManager.Instance.Container.Resolve<IPhoneNumberActionService>().MakeCall(phone);
        }

        protected virtual void CopyAddressInfo(string address)
        {
            DependencyManager.Instance.Container.Resolve<IClipboardService>().CopyToClipboardString(address);
        }
    }
}
