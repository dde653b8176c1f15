// Stand-in for Android (Mono.Android): not the real Mono.Android. android.widget (toasts are recorded
// in Toast.Shown) and android.text, android.text.style, .method and .util.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private static readonly List<string> shown = new List<string>();
        /// <summary>The texts of the toasts shown, in order.</summary>
        public static IReadOnlyList<string> Shown { get { lock (shown) return shown.ToList(); } }
        private Toast(string text, ToastLength duration) { Text = text; Duration = duration; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);
        public void Show()
        {
            lock (shown) shown.Add(Text);
            Console.WriteLine("I/Toast: " + Text);
        }
    }

    public enum ScrollState { Idle = 0, TouchScroll = 1 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    /// <summary>android.widget.TextView: the text, its look and its editor-action listener.</summary>
    public class TextView : View
    {
        private readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        private string text = "";
        private IOnEditorActionListener editorActionListener;
        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                var s = new SpannableStringBuilder(value ?? "");
                foreach (var w in watchers.ToList()) w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, s.Length());
                text = value ?? "";
                TextFormattedValue = s;
                foreach (var w in watchers.ToList()) w.OnTextChanged(new Java.Lang.String(text), 0, old.Length, text.Length);
                foreach (var w in watchers.ToList()) w.AfterTextChanged(s);
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(s));
                TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(text), 0, old.Length, text.Length));
            }
        }
        private Java.Lang.ICharSequence TextFormattedValue;
        public Java.Lang.ICharSequence TextFormatted { get => TextFormattedValue ?? new SpannableStringBuilder(text); set { Text = value?.ToString(); TextFormattedValue = value; } }
        public string Hint { get; set; }
        public float TextSize { get; set; } = 14f;
        public GravityFlags Gravity { get; set; }
        public Android.Content.Res.ColorStateList TextColors { get; private set; } = Android.Content.Res.ColorStateList.ValueOf(Color.Black);
        public Android.Content.Res.ColorStateList HintTextColors { get; private set; } = Android.Content.Res.ColorStateList.ValueOf(Color.Gray);
        public InputTypes InputType { get; set; }
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Layout Layout => new Layout(this);
        public int LineHeight => (int)(TextSize * 1.2f);
        public int MaxLines { get; private set; } = int.MaxValue;
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => TextColors = colors;
        public Android.Content.Res.ColorStateList LinkTextColors { get; private set; }
        public void SetLinkTextColor(Android.Content.Res.ColorStateList colors) => LinkTextColors = colors;
        public int TotalPaddingLeft => PaddingLeft;
        public int TotalPaddingTop => PaddingTop;
        public void SetHintTextColor(Android.Content.Res.ColorStateList colors) => HintTextColors = colors;
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = Android.Util.TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetMaxHeight(int maxHeight) { }
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetAllCaps(bool allCaps) { }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;
        internal void Select(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }

        public enum BufferType { Normal = 0 }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text?.ToString() ?? ""; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public void SetSelection(int index) => Select(index, index);
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public IListAdapter Adapter { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        public bool Checked { get; set; }
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }
        public void SetImageResource(int resId) => Drawable = Resources.GetDrawable(resId);
        public void SetColorFilter(ColorFilter cf) { }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
    }

    public interface IListAdapter : IAdapter { }

    public interface IFilterable : IJavaObject { Filter Filter { get; } }

    /// <summary>android.widget.HeaderViewListAdapter: the adapter a list with header or footer views shows, around the program's adapter.</summary>
    public class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
    {
        public HeaderViewListAdapter(IListAdapter adapter) { WrappedAdapter = adapter; }
        public IListAdapter WrappedAdapter { get; }
        public int Count => WrappedAdapter?.Count ?? 0;
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() { }
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        protected readonly List<object> Items = new List<object>();
        private readonly Context context;
        public ArrayAdapter(Context context, int textViewResourceId) { this.context = context; }
        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects) : this(context, textViewResourceId) { foreach (var o in objects) Items.Add(o); }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Android.OS.BaseBundle.Wrap(Items[position]);
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => convertView ?? new TextView(context) { Text = Items[position]?.ToString() };
        public virtual Filter Filter => null;
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
    }

    /// <summary>android.widget.Filter: PerformFiltering then PublishResults, run when Filter is called.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        protected Filter() { }
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public int LastVisiblePosition { get; protected set; }
        public int Count { get; protected set; }

        public interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public class ScrollEventArgs : EventArgs
        {
            public ScrollEventArgs(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount) { View = view; FirstVisibleItem = firstVisibleItem; VisibleItemCount = visibleItemCount; TotalItemCount = totalItemCount; }
            public AbsListView View { get; }
            public int FirstVisibleItem { get; }
            public int VisibleItemCount { get; }
            public int TotalItemCount { get; }
        }

        public class ScrollStateChangedEventArgs : EventArgs
        {
            public ScrollStateChangedEventArgs(AbsListView view, ScrollState scrollState) { View = view; ScrollState = scrollState; }
            public AbsListView View { get; }
            public ScrollState ScrollState { get; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        private IListAdapter adapter;
        public IListAdapter Adapter { get => adapter; set { adapter = value; Count = value?.Count ?? 0; } }
    }

    public class ListPopupWindow : Java.Lang.Object
    {
        public ListPopupWindow(Context context) { }
        public bool Modal { get; set; }
        public void SetContentWidth(int width) => Width = width;
        public void SetOnItemClickListener(AdapterView.IOnItemClickListener clickListener) { }
        public bool IsShowing { get; private set; }
        public View AnchorView { get; set; }
        public int Width { get; set; }
        public void SetAdapter(IListAdapter adapter) { }
        public void Show() => IsShowing = true;
        public void Dismiss() => IsShowing = false;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1, ClassNumber = 2, ClassPhone = 3, TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationPassword = 128, NumberVariationPassword = 16
    }

    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33, Point = 34 }

    [Flags]
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    [Flags]
    public enum ToHtmlOptions { ParagraphLinesConsecutive = 0 }

    public interface ISpanned : Java.Lang.ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
    }

    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    /// <summary>Text with spans (marks over ranges), the base of SpannableString and SpannableStringBuilder.</summary>
    public class SpannableStringInternal : Java.Lang.Object, ISpannable
    {
        protected string Value;
        protected readonly List<(Java.Lang.Object what, int start, int end, SpanTypes flags)> Spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();
        protected SpannableStringInternal(string text) { Value = text ?? ""; }
        protected SpannableStringInternal(Java.Lang.ICharSequence text)
        {
            Value = text?.ToString() ?? "";
            if (text is SpannableStringInternal s) Spans.AddRange(s.Spans);
        }
        public int Length() => Value.Length;
        public string SubSequence(int start, int end) => Value.Substring(start, end - start);
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            Spans.Where(s => s.start <= end && s.end >= start && (type == null || type.Type.IsInstanceOfType(s.what))).Select(s => s.what).ToArray();
        public int GetSpanStart(Java.Lang.Object tag) => Spans.Where(s => s.what == tag).Select(s => s.start).DefaultIfEmpty(-1).First();
        public int GetSpanEnd(Java.Lang.Object tag) => Spans.Where(s => s.what == tag).Select(s => s.end).DefaultIfEmpty(-1).First();
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { RemoveSpan(what); Spans.Add((what, start, end, flags)); }
        public void RemoveSpan(Java.Lang.Object what) => Spans.RemoveAll(s => s.what == what);
        public override string ToString() => Value;
    }

    public class SpannableString : SpannableStringInternal
    {
        public SpannableString(string source) : base(source) { }
    }

    public class SpannableStringBuilder : SpannableStringInternal, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(Java.Lang.ICharSequence text) : base(text) { }
        public SpannableStringBuilder(string text, int start, int end) : base(text.Substring(start, end - start)) { }
        public SpannableStringBuilder Append(string text, int start, int end) { Append(text.Substring(start, end - start)); return this; }
        private void Shift(int at, int removed, int added)
        {
            for (int i = 0; i < Spans.Count; i++)
            {
                var s = Spans[i];
                int Move(int p) => p > at && p >= at + removed ? p - removed + added : p > at ? at : p;
                Spans[i] = (s.what, Move(s.start), Move(s.end), s.flags);
            }
        }
        public IEditable Replace(int st, int en, string text) { text ??= ""; Value = Value.Substring(0, st) + text + Value.Substring(en); Shift(st, en - st, text.Length); return this; }
        public IEditable Append(string text) => Replace(Value.Length, Value.Length, text);
    }

    public static class Selection
    {
        private sealed class Start : Java.Lang.Object { }
        private sealed class End : Java.Lang.Object { }
        private static readonly Start SelectionStart = new Start();
        private static readonly End SelectionEnd = new End();
        public static void SetSelection(ISpannable text, int start, int stop)
        {
            text.SetSpan(SelectionStart, start, start, SpanTypes.Point);
            text.SetSpan(SelectionEnd, stop, stop, SpanTypes.Point);
        }
        public static void RemoveSelection(ISpannable text)
        {
            text.RemoveSpan(SelectionStart);
            text.RemoveSpan(SelectionEnd);
        }
    }

    public class TextPaint : Paint
    {
        public TextPaint() { }
        public int BgColor { get; set; }
    }

    public class Layout : Java.Lang.Object
    {
        private readonly Android.Widget.TextView view;
        internal Layout(Android.Widget.TextView view) { this.view = view; }
        private string[] Lines => view.Text.Split('\n');
        public int LineCount => Lines.Length;
        public int GetLineForVertical(int vertical) => Math.Max(0, Math.Min(LineCount - 1, vertical / Math.Max(1, view.LineHeight)));
        public int GetOffsetForHorizontal(int line, float horiz)
        {
            var start = Lines.Take(line).Sum(l => l.Length + 1);
            var col = (int)(horiz / Math.Max(1f, view.TextSize * 0.5f));
            return start + Math.Min(col, Lines[line].Length);
        }
    }

    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            public static readonly TruncateAt Start = new TruncateAt("START");
            public static readonly TruncateAt Middle = new TruncateAt("MIDDLE");
            public static readonly TruncateAt End = new TruncateAt("END");
            private readonly string name;
            private TruncateAt(string name) { this.name = name; }
            public override string ToString() => name;
        }
    }

    /// <summary>android.text.Html: HTML to text with URL spans for links, and back.</summary>
    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var b = new SpannableStringBuilder();
            var pos = 0;
            var anchors = new Stack<(int start, string href)>();
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(source ?? "", @"<(/?)([a-zA-Z0-9]+)([^>]*)>"))
            {
                b.Append(System.Net.WebUtility.HtmlDecode(source.Substring(pos, m.Index - pos)));
                pos = m.Index + m.Length;
                var tag = m.Groups[2].Value.ToLowerInvariant();
                var closing = m.Groups[1].Value == "/";
                if (tag == "br" || (closing && (tag == "p" || tag == "div")))
                    b.Append("\n");
                else if (tag == "a" && !closing)
                {
                    var href = System.Text.RegularExpressions.Regex.Match(m.Groups[3].Value, "href\\s*=\\s*[\"']([^\"']*)[\"']");
                    anchors.Push((b.Length(), href.Success ? System.Net.WebUtility.HtmlDecode(href.Groups[1].Value) : null));
                }
                else if (tag == "a" && closing && anchors.Count > 0)
                {
                    var (start, href) = anchors.Pop();
                    if (href != null) b.SetSpan(new Android.Text.Style.URLSpan(href), start, b.Length(), SpanTypes.ExclusiveExclusive);
                }
                else if (tag == "img" && !closing)
                {
                    var src = System.Text.RegularExpressions.Regex.Match(m.Groups[3].Value, "src\\s*=\\s*[\"']([^\"']*)[\"']");
                    var start = b.Length();
                    b.Append("\uFFFC");
                    b.SetSpan(new Android.Text.Style.ImageSpan(src.Success ? src.Groups[1].Value : null), start, b.Length(), SpanTypes.ExclusiveExclusive);
                }
            }
            b.Append(System.Net.WebUtility.HtmlDecode((source ?? "").Substring(pos)));
            return b;
        }

        public static string ToHtml(ISpanned text) => ToHtml(text, ToHtmlOptions.ParagraphLinesConsecutive);
        public static string ToHtml(ISpanned text, ToHtmlOptions option)
        {
            var s = text.ToString();
            var links = text.GetSpans(0, s.Length, Java.Lang.Class.FromType(typeof(Android.Text.Style.URLSpan)))
                .Select(o => (span: (Android.Text.Style.URLSpan)o, start: text.GetSpanStart(o), end: text.GetSpanEnd(o))).OrderBy(l => l.start).ToList();
            var sb = new System.Text.StringBuilder("<p dir=\"ltr\">");
            var pos = 0;
            foreach (var l in links.Where(l => l.start >= 0))
            {
                sb.Append(System.Net.WebUtility.HtmlEncode(s.Substring(pos, l.start - pos)));
                sb.Append("<a href=\"").Append(l.span.URL).Append("\">").Append(System.Net.WebUtility.HtmlEncode(s.Substring(l.start, l.end - l.start))).Append("</a>");
                pos = l.end;
            }
            sb.Append(System.Net.WebUtility.HtmlEncode(s.Substring(pos)));
            return sb.Append("</p>\n").ToString().Replace("\n</p>", "</p>").Replace("\n", "<br>\n").Replace("</p><br>\n", "</p>\n");
        }
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
        public abstract void UpdateDrawState(TextPaint tp);
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(View widget);
        public override void UpdateDrawState(TextPaint ds) { ds.UnderlineText = true; }
    }

    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        public override void OnClick(View widget) => widget.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }

    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(string source) { Source = source; }
        public string Source { get; }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color; }
        public Color ForegroundColor { get; }
        public override void UpdateDrawState(TextPaint tp) => tp.Color = ForegroundColor;
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }

    public class BaseMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public virtual bool OnTouchEvent(Android.Widget.TextView widget, ISpannable buffer, MotionEvent e) => false;
    }

    public class ScrollingMovementMethod : BaseMovementMethod
    {
    }

    /// <summary>Clicks on a ClickableSpan under the touch run its OnClick.</summary>
    public class LinkMovementMethod : ScrollingMovementMethod
    {
        public static new IMovementMethod Instance { get; } = new LinkMovementMethod();
        public override bool OnTouchEvent(Android.Widget.TextView widget, ISpannable buffer, MotionEvent e)
        {
            if (e.Action != MotionEventActions.Up) return false;
            var layout = widget.Layout;
            var off = layout.GetOffsetForHorizontal(layout.GetLineForVertical((int)e.GetY() - widget.PaddingTop + widget.ScrollY), e.GetX() - widget.PaddingLeft + widget.ScrollX);
            var link = buffer.GetSpans(off, off, Java.Lang.Class.FromType(typeof(Android.Text.Style.ClickableSpan)));
            if (link.Length == 0) return false;
            ((Android.Text.Style.ClickableSpan)link[0]).OnClick(widget);
            return true;
        }
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, All = 15 }

    /// <summary>android.text.util.Linkify: web addresses, e-mail addresses and phone numbers become URL spans.</summary>
    public static class Linkify
    {
        public static bool AddLinks(ISpannable text, MatchOptions mask)
        {
            var s = text.ToString();
            var found = false;
            void Add(string pattern, Func<string, string> url)
            {
                foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(s, pattern))
                {
                    text.SetSpan(new Android.Text.Style.URLSpan(url(m.Value)), m.Index, m.Index + m.Length, SpanTypes.ExclusiveExclusive);
                    found = true;
                }
            }
            if ((mask & MatchOptions.WebUrls) != 0) Add(@"(https?://|www\.)[^\s<>""]+", v => v.StartsWith("www.") ? "http://" + v : v);
            if ((mask & MatchOptions.EmailAddresses) != 0) Add(@"[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}", v => "mailto:" + v);
            if ((mask & MatchOptions.PhoneNumbers) != 0) Add(@"\+?\d[\d\-]{8,}\d", v => "tel:" + v);
            return found;
        }
    }
}
