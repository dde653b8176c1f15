// Stand-in for Prism (Prism.Forms, Prism.Services): not the real library; alerts and action sheets shown through the main page's own DisplayAlert and DisplayActionSheet.
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);

        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    public class PageDialogService : IPageDialogService
    {
        private readonly IApplicationProvider _applicationProvider;

        public PageDialogService(IApplicationProvider applicationProvider)
        {
            _applicationProvider = applicationProvider;
        }

        public virtual Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            _applicationProvider.MainPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public virtual Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            _applicationProvider.MainPage.DisplayAlert(title, message, cancelButton);

        public virtual Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) =>
            _applicationProvider.MainPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);

        /// <summary>Shows the buttons by their text and presses the one chosen.</summary>
        public virtual async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            var cancel = buttons.FirstOrDefault(b => b != null && b.IsCancel);
            var destroy = buttons.FirstOrDefault(b => b != null && b.IsDestroy);
            var others = buttons.Where(b => b != null && !b.IsCancel && !b.IsDestroy).ToList();
            var pressed = await DisplayActionSheetAsync(title, cancel?.Text, destroy?.Text, others.Select(b => b.Text).ToArray());
            buttons.FirstOrDefault(b => b != null && b.Text == pressed)?.PressButton();
        }
    }
}
