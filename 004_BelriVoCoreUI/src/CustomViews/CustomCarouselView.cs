/*
 * A CarouselViewControl that adds a bindable ScrollCompletedCommand with a null default. The class
 * only stores the command and never runs it itself.
 */
using System.Windows.Input;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class CustomCarouselView : CarouselViewControl
    {
        /// <summary>
        /// OneWay mode lets a binding set the command from its source, and the view never writes a
        /// value back.
        /// </summary>
        public static readonly BindableProperty ScrollCompletedCommandProperty = BindableProperty.Create(
            "ScrollCompletedCommand",
            typeof(ICommand),
            typeof(CustomCarouselView),
            null,
            BindingMode.OneWay
        );

        public ICommand ScrollCompletedCommand{
            get { return (ICommand)GetValue(ScrollCompletedCommandProperty); }
            set { SetValue(ScrollCompletedCommandProperty, value); }
        }

        public CustomCarouselView()
        {
        }
    }
}
