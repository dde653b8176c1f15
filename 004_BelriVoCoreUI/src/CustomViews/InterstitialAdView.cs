using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Full-screen ad overlay; any drawing is left to platform renderers, which call OnClosed
    /// when the user closes the ad.
    /// </summary>
    public class InterstitialAdView : View
    {
        public static BindableProperty OnClosedCommandProperty = BindableProperty.Create(
            "OnClosedCommand",
            typeof(ICommand),
            typeof(InterstitialAdView));

        public ICommand OnClosedCommand
        {
            get => GetValue(OnClosedCommandProperty) as ICommand;
            set => SetValue(OnClosedCommandProperty, value);
        }

        public void OnClosed()
        {
            OnClosedCommand?.Execute(null);
        }
    }
}
