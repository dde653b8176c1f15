/*
 * An Entry that holds on to the first non-empty text it receives. That text is stored once, and an
 * emptied field is set back to it. Any other differing text clears the locally set Text. Dispose
 * detaches the handler attached in the constructor.
 */
using System;
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    /// <summary>
    /// 編集不可なEntry
    /// </summary>
    public class UneditableEntry : Entry, IDisposable
    {
        private string _initText = "";

        public UneditableEntry() : base()
        {
            TextChanged += OnTextChanged;
        }

        public void Dispose()
        {
            TextChanged -= OnTextChanged;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(_initText) && !String.IsNullOrEmpty(e.NewTextValue))
            {
                _initText = e.NewTextValue;
            }

            // 空白の場合は初期値に変更する
            if (String.IsNullOrEmpty(Text) && !String.IsNullOrEmpty(_initText))
            {
                Text = _initText;
                return;
            }

            // 値が異なる場合は初期値に戻す
            if (!_initText.Equals(Text))
            {
                // ClearValue removes the local value instead of assigning the stored text.
                ClearValue(TextProperty);
            }
        }
    }
}
