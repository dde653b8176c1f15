/*
 * A StackLayout that carries bindable click settings: a command, its parameter, an enable flag and
 * a ripple style. Its only behavior is to dim or restore its own opacity when IsClickEnabled
 * changes. The constructor resolves an ISystemUtil from the dependency container, and
 * OnPropertyChanged asks it whether the opacity change should fade or apply at once. The class
 * stores ClickCommand but never runs it itself.
 */
using System.Windows.Input;
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class ClickableStackLayout : StackLayout
    {
        /// <summary>
        /// Resolved in the constructor and read on every IsClickEnabled change to choose between a
        /// fade and an instant opacity change.
        /// </summary>
        private ISystemUtil _systemUtil;

        public static readonly BindableProperty ClickCommandProperty = BindableProperty.Create("ClickCommand", typeof(ICommand), typeof(ClickableStackLayout));
        public static readonly BindableProperty ClickCommandParameterProperty = BindableProperty.Create("ClickCommandParameter", typeof(object), typeof(ClickableStackLayout));
        /// <summary>
        /// Defaults to true, so a fresh layout stays at its normal opacity until the flag is set to
        /// false.
        /// </summary>
        public static readonly BindableProperty IsClickEnabledProperty = BindableProperty.Create("IsClickEnabled", typeof(bool), typeof(ClickableStackLayout), true);

        public static readonly BindableProperty AndroidRippleEffectProperty = BindableProperty.Create(
         "AndroidRippleEffect",
         typeof(AndroidRipple),
         typeof(CustomBackgroundButton),
         AndroidRipple.CornersRounded);

        public enum AndroidRipple
        {
            None, Normal, Borderless, CornersRounded
        }

        public ICommand ClickCommand{
            get => GetValue(ClickCommandProperty) as ICommand;
			set => SetValue(ClickCommandProperty, value);
        }

        public object ClickCommandParameter
        {
            get => GetValue(ClickCommandParameterProperty);
            set => SetValue(ClickCommandParameterProperty, value);
        }

        public bool IsClickEnabled {
            get => (bool)GetValue(IsClickEnabledProperty);
			set => SetValue(IsClickEnabledProperty, value);
        }

		public AndroidRipple AndroidRippleEffect
		{
			get => (AndroidRipple)GetValue(AndroidRippleEffectProperty);
			set => SetValue(AndroidRippleEffectProperty, value);
		}

        public ClickableStackLayout(){
            _systemUtil = DependencyManager.Instance.Container.Resolve<ISystemUtil>();
        }

        protected override void OnPropertyChanged(string propertyName = null)
		{
            base.OnPropertyChanged(propertyName);

            // Only changes to IsClickEnabled touch opacity; every other property change stops
            // after the base call.
            if(IsClickEnabledProperty.PropertyName.Equals(propertyName)){
                // Enabled maps to full opacity and disabled to 0.4, so setting IsClickEnabled to
                // false fades the layout to 40 percent.
                double opacity = IsClickEnabled ? 1 : 0.4;

                if(_systemUtil.IsAnimationEnabled()){
                    // Animates over 250 ms with sine easing in and out, without awaiting the
                    // returned task.
                    this.FadeTo(opacity, 250, Easing.SinInOut);
                } else {
                    Opacity = opacity;
                }
            }
		}
    }
}
