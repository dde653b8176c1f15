/*
 * Dialog service that forwards the standard alert and string-based action sheet calls to Prism's
 * PageDialogService, and shows IActionSheetButton sheets itself. For those sheets it tags every
 * button with a random identifier. It then sends the tagged arguments to the topmost page through
 * the DisplayActionSheet page extension and presses the button whose tag comes back.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Xamarin.Forms;
using Xamarin.Forms.Internals.BelriVo;

namespace Prism.Services.BelriVo
{
    public class BelriVoPageDialogService : IPageDialogService
    {
        private readonly IPageDialogService _basePageDialogService;
        private readonly IApplicationProvider _applicationProvider;

        /// <summary>
        /// Unity uses this constructor. It wraps a new PageDialogService over the same application
        /// provider.
        /// </summary>
        [Unity.InjectionConstructor]
        public BelriVoPageDialogService(IApplicationProvider applicationProvider) : this(new PageDialogService(applicationProvider), applicationProvider)
        {
        }

        internal BelriVoPageDialogService(IPageDialogService pageDialogService, IApplicationProvider applicationProvider)
        {
            _basePageDialogService = pageDialogService;
            _applicationProvider = applicationProvider;
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            _basePageDialogService.DisplayAlertAsync(title, message, acceptButton, cancelButton);

        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            _basePageDialogService.DisplayAlertAsync(title, message, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton,
                                                   params string[] otherButtons) =>
            _basePageDialogService.DisplayActionSheetAsync(title, cancelButton, destroyButton, otherButtons);

        public async Task DisplayActionSheetAsync(string title, IActionSheetButton[] buttons)
        {
            // reject buttons array that is empty or contains no valid buttons
            var buttonsList = buttons?.Where(button => button != null).ToList();
            if (buttonsList == null || !buttonsList.Any())
            {
                throw new ArgumentException("At least one button needs to be supplied", nameof(buttons));
            }

            // create unique argument for each button and create a map from argument to button
            var argumentsAndButtons =
                buttonsList.Select(button => (arg: NewRandomButtonArgument(button.Text), btn: button)).ToList();

            // find destroy and cancel arguments, the rest of the arguments are for action buttons
            var destroyArgument = argumentsAndButtons.Where(arg => arg.btn.IsDestroy).Select(arg => arg.arg)
                                                     .FirstOrDefault();

            // Only the first button flagged as destroy and the first flagged as cancel are used;
            // either argument is null when no button carries that flag. A button flagged as both
            // fills both slots. Any further flagged buttons are left out of the action list and
            // are not shown.
            var cancelArgument =
                argumentsAndButtons.Where(arg => arg.btn.IsCancel).Select(arg => arg.arg).FirstOrDefault();

            var actionsArguments = argumentsAndButtons.Where(arg => !arg.btn.IsDestroy && !arg.btn.IsCancel)
                                                      .Select(arg => arg.arg).ToArray();

            // show action sheet
            var page = GetCurrentPage();

            // With no page to show the sheet on, the method returns without pressing any button.
            if (page == null)
            {
                return;
            }

            var result = await page.DisplayActionSheet(title, cancelArgument, destroyArgument, actionsArguments);

            // press the matching button based on tag
            var pressedTag = result;
            // If the returned string matches no tag, FirstOrDefault yields a default tuple whose
            // btn is null, so nothing is pressed.
            argumentsAndButtons.FirstOrDefault(button => button.arg.Tag.Equals(pressedTag)).btn?.PressButton();
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens. A fresh value per button lets
        /// buttons with identical text be told apart when the result returns.
        /// </summary>
        private static ActionSheetButtonArgument NewRandomButtonArgument(string text)
        {
            return new ActionSheetButtonArgument(Guid.NewGuid().ToString("N"), text);
        }

        private Page GetCurrentPage()
        {
            // The top modal page is used when any modal is open. Otherwise the top of the
            // navigation stack is used, and MainPage itself when both stacks are empty.
            var page = _applicationProvider.MainPage.Navigation.ModalStack.Count > 0
                           ? _applicationProvider.MainPage.Navigation.ModalStack.LastOrDefault()
                           : _applicationProvider.MainPage.Navigation.NavigationStack.LastOrDefault();

            return page ?? _applicationProvider.MainPage;
        }
    }
}
