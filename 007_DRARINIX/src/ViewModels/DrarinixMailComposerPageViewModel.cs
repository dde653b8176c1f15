/*
 * Extends the shared mail composer view model so that the draft is saved whenever the app window
 * loses focus. The constructor subscribes to the "OnWindowFocusChanged" message, and Dispose
 * removes that subscription before handing on to the base class's disposal.
 */
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI.ProfileIcon;
using BelriVo.Core.UI.ViewModels;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Forms;

namespace DRARINIX.ViewModels
{
    public class DrarinixMailComposerPageViewModel : MailComposerPageViewModel, IDisposable
    {
        private bool _disposed { get; set; } = false;

        public DrarinixMailComposerPageViewModel(IMailComposerModel model, IProfileIconProvider provider, INavigationService navigationService, IPageDialogService pageDialogService) : base(model, provider, navigationService, pageDialogService)
        {
            MessagingCenter.Subscribe<Application, bool>(this, "OnWindowFocusChanged", (sender, hasFocus) =>
            {
                // A message with true (focus gained) does nothing; only false saves the draft.
                if (!hasFocus)
                {
                    SaveDraftMail();
                }
            });
        }

        protected override void Dispose(bool disposing)
        {
            // The _disposed flag limits the unsubscribe and the base call to the first Dispose.
            if (_disposed) return;
            _disposed = true;

            if (disposing)
            {
                MessagingCenter.Unsubscribe<Application, bool>(this, "OnWindowFocusChanged");
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~DrarinixMailComposerPageViewModel()
        {
            Dispose(false);
        }
    }
}
