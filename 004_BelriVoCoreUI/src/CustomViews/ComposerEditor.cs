using System.Windows.Input;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// Body editor of the composer: forwards focus and unfocus to bindable commands. The
    /// placeholder is Editor's own; the Android renderer shows it as the native hint.
    /// </summary>
    public class ComposerEditor : Editor
    {
        public static BindableProperty EntryFocusedCommandProperty = BindableProperty.Create(
            "EntryFocusedCommand",
            typeof(ICommand),
            typeof(ComposerEditor));

        public static BindableProperty EntryUnfocusedCommandProperty = BindableProperty.Create(
            "EntryUnfocusedCommand",
            typeof(ICommand),
            typeof(ComposerEditor));

        public ComposerEditor()
        {
            Focused += (sender, e) => EntryFocusedCommand?.Execute(null);
            Unfocused += (sender, e) => EntryUnfocusedCommand?.Execute(null);
        }

        public ICommand EntryFocusedCommand
        {
            get => GetValue(EntryFocusedCommandProperty) as ICommand;
            set => SetValue(EntryFocusedCommandProperty, value);
        }

        public ICommand EntryUnfocusedCommand
        {
            get => GetValue(EntryUnfocusedCommandProperty) as ICommand;
            set => SetValue(EntryUnfocusedCommandProperty, value);
        }
    }
}
