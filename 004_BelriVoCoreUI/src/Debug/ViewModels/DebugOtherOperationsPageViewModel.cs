/*
 * Debug "other operations" menu page that adds a test-crash command to the menu behaviour it gets
 * from its base class.
 */
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using BelriVo.Core.Common;
using BelriVo.Core.UI.Debug.Models;
using BelriVo.Core.UI.ViewModels;

namespace BelriVo.Core.UI.Debug.ViewModels
{
    public class DebugOtherOperationsPageViewModel : DebugBaseMenuPageViewModel
    {
        public Command TestCrashCommand { get; }

        [Preserve(Conditional=true)]
        public DebugOtherOperationsPageViewModel() : base()
        { }

        public DebugOtherOperationsPageViewModel(INavigationService navigationService,
            IPageDialogService pageDialogService,
            IDebugOtherOperationsPageModel model)
            : base(
                navigationService,
                pageDialogService,
                model)
        {
            // The confirmation appears only after GenerateTestCrash returns. If that call ends the
            // process or throws, the message is never shown.
            this.TestCrashCommand = new Command(() =>
            {
                MobileCenterManager.GenerateTestCrash();
                QLMessage.Show("Sent test crash event");
            });
        }
    }
}
