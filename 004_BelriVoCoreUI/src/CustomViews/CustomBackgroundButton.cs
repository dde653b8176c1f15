/*
 * A Button whose enabled state follows OriginalEnabled. Any change to either IsEnabled or
 * OriginalEnabled copies OriginalEnabled back into IsEnabled, so setting IsEnabled directly does
 * not stick. The class also carries a bindable Android ripple style that defaults to rounded
 * corners.
 */
using FFImageLoading;

using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class CustomBackgroundButton : Button
    {
        public static readonly BindableProperty AndroidRippleEffectProperty = BindableProperty.Create(
            "AndroidRippleEffect",
            typeof(AndroidRipple),
            typeof(CustomBackgroundButton),
            AndroidRipple.CornersRounded);

        /// <summary>
        /// Defaults to true, which the constructor copies into IsEnabled, so a new button starts
        /// enabled.
        /// </summary>
        public static readonly BindableProperty OriginalEnabledProperty = BindableProperty.Create(
            "OriginalEnabled",
            typeof(bool),
            typeof(CustomBackgroundButton),
            true
        );

        public enum AndroidRipple
        {
            None, Normal, Borderless, CornersRounded
        }

        public AndroidRipple AndroidRippleEffect
        {
            get { return (AndroidRipple)GetValue(AndroidRippleEffectProperty); }
            set { SetValue(AndroidRippleEffectProperty, value); }
        }

        public bool OriginalEnabled {
            get { return (bool)GetValue(OriginalEnabledProperty); }
            set { SetValue(OriginalEnabledProperty, value); }
        }

        public CustomBackgroundButton() {
            IsEnabled = OriginalEnabled;
        }

        protected override void OnPropertyChanged(string propertyName = null)
		{
            // The copy runs before the base call, so a direct change to IsEnabled is replaced by
            // OriginalEnabled before the base handler runs.
            if(propertyName == IsEnabledProperty.PropertyName || propertyName == OriginalEnabledProperty.PropertyName){
                IsEnabled = OriginalEnabled;
            }

			base.OnPropertyChanged(propertyName);

		}
    }
}
