/*
 * A CarouselPage that adds a bindable ScrollCompletedCommand. Here the property only stores the
 * command, and nothing in this class executes it.
 */
using Xamarin.Forms;
using System.Windows.Input;

namespace BelriVo.Core.UI.CustomViews
{
    public class ScrollCompletedHandlableCarouselPage : CarouselPage
    {
        /// <summary>
        /// No default is given, so the command is null until something binds or sets it.
        /// </summary>
        public static readonly BindableProperty ScrollCompletedCommandProperty =
            BindableProperty.Create(
                "ScrollCompletedCommand",
                typeof(ICommand),
                typeof(ScrollCompletedHandlableCarouselPage));

        public ICommand ScrollCompletedCommand
        {
            get => (ICommand)GetValue(ScrollCompletedCommandProperty);
            set => SetValue(ScrollCompletedCommandProperty, value);
        }
    }
}
