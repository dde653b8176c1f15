using Xamarin.Forms;

namespace BelriVo.Core.UI.Behaviors
{
    /// <summary>
    /// Turns line breaks typed or pasted into an entry into spaces, so the text stays on one line.
    /// </summary>
    public class EnterToSpaceBehavior : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private static void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue;
            if (text != null && (text.Contains("\n") || text.Contains("\r")))
            {
                ((Entry)sender).Text = text.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' ');
            }
        }
    }
}
