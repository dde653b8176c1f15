// Stand-in for Plugin.InputKit.Shared.Controls (RadioButton, RadioButtonGroupView): not the real library;
// a row of a round mark (drawn in Color) and the given content; a tap on an enabled button checks it,
// unchecks the others of its group, sets the group's SelectedIndex and runs ClickCommand.
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : StackLayout
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false,
            propertyChanged: (b, o, n) => ((RadioButton)b).UpdateMark());

        public static readonly BindableProperty IsDisabledProperty = BindableProperty.Create(nameof(IsDisabled), typeof(bool), typeof(RadioButton), false,
            propertyChanged: (b, o, n) => ((RadioButton)b).IsEnabled = !(bool)n);

        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(RadioButton), Color.Accent,
            propertyChanged: (b, o, n) => ((RadioButton)b).UpdateMark());

        public static readonly BindableProperty ClickCommandProperty = BindableProperty.Create(nameof(ClickCommand), typeof(ICommand), typeof(RadioButton));

        readonly Label _mark = new Label { VerticalOptions = LayoutOptions.Center };

        public RadioButton()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_mark);
            UpdateMark();
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Click();
            GestureRecognizers.Add(tap);
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsDisabled
        {
            get { return (bool)GetValue(IsDisabledProperty); }
            set { SetValue(IsDisabledProperty, value); }
        }

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public ICommand ClickCommand
        {
            get { return (ICommand)GetValue(ClickCommandProperty); }
            set { SetValue(ClickCommandProperty, value); }
        }

        void Click()
        {
            if (!IsEnabled)
                return;
            (Parent as RadioButtonGroupView)?.Select(this);
            IsChecked = true;
            if (ClickCommand?.CanExecute(null) == true)
                ClickCommand.Execute(null);
        }

        void UpdateMark()
        {
            _mark.Text = IsChecked ? "◉" : "○";
            _mark.TextColor = Color;
        }
    }

    public class RadioButtonGroupView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadioButtonGroupView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadioButtonGroupView)b).CheckSelected());

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        internal void Select(RadioButton button) => SelectedIndex = Buttons().IndexOf(button);

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            CheckSelected();
        }

        System.Collections.Generic.List<RadioButton> Buttons() => Children.OfType<RadioButton>().ToList();

        void CheckSelected()
        {
            var buttons = Buttons();
            for (var i = 0; i < buttons.Count; i++)
                buttons[i].IsChecked = i == SelectedIndex;
        }
    }
}
