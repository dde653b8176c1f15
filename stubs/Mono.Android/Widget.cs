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
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.GetString(resId), duration);
        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => new Toast(text?.ToString(), duration);
        public void SetText(string s) => Text = s;
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show()
        {
            lock (shown) shown.Add(Text);
            Console.WriteLine("I/Toast: " + Text);
        }
        public void Cancel() { }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum ScrollState { Idle = 0, TouchScroll = 1, Fling = 2 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
        public void SetGravity(GravityFlags gravity) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public float Weight { get; set; }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool SmoothScrollingEnabled { get; set; } = true;
        public bool FillViewport { get; set; }
        public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
        public void SmoothScrollBy(int dx, int dy) => ScrollBy(dx, dy);
        public virtual bool FullScroll(FocusSearchDirection direction) => true;
        public virtual void Fling(int velocityY) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context) { }
    }

    /// <summary>android.widget.TextView: the text, its look and its editor-action listener.</summary>
    public class TextView : View
    {
        private readonly List<ITextWatcher> watchers = new List<ITextWatcher>();
        private string text = "";
        private IOnEditorActionListener editorActionListener;
        public TextView(Context context) : base(context) { }
        public TextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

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
        public IEditable EditableText => TextFormatted as IEditable ?? new SpannableStringBuilder(text);
        public int Length() => text.Length;
        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get; set; }
        public float TextSize { get; set; } = 14f;
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }
        public Android.Content.Res.ColorStateList TextColors { get; private set; } = Android.Content.Res.ColorStateList.ValueOf(Color.Black);
        public Android.Content.Res.ColorStateList HintTextColors { get; private set; } = Android.Content.Res.ColorStateList.ValueOf(Color.Gray);
        public Color CurrentTextColor => new Color(TextColors.DefaultColor);
        public InputTypes InputType { get; set; }
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
        public Android.Text.Method.ITransformationMethod TransformationMethod { get; set; }
        public Layout Layout => new Layout(this);
        public int LineCount => text.Split('\n').Length;
        public int LineHeight => (int)(TextSize * 1.2f);
        public int MaxLines { get; private set; } = int.MaxValue;
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public bool LinksClickable { get; set; } = true;
        public Color HighlightColor { get; set; }
        public Android.Text.Util.MatchOptions AutoLinkMask { get; set; }
        public IList<IInputFilter> Filters { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public void SetText(string text, BufferType type) => Text = text;
        public void SetText(Java.Lang.ICharSequence text, BufferType type) => TextFormatted = text;
        public void SetText(int resid) => Text = Context.GetString(resid);
        public void Append(string text) => Text = this.text + text;
        public void SetTextColor(Color color) => TextColors = Android.Content.Res.ColorStateList.ValueOf(color);
        public void SetTextColor(Android.Content.Res.ColorStateList colors) => TextColors = colors;
        public Android.Content.Res.ColorStateList LinkTextColors { get; private set; }
        public void SetLinkTextColor(Color color) => LinkTextColors = Android.Content.Res.ColorStateList.ValueOf(color);
        public void SetLinkTextColor(Android.Content.Res.ColorStateList colors) => LinkTextColors = colors;
        public int TotalPaddingLeft => PaddingLeft;
        public int TotalPaddingTop => PaddingTop;
        public int TotalPaddingRight => PaddingRight;
        public int TotalPaddingBottom => PaddingBottom;
        public void SetHintTextColor(Color color) => HintTextColors = Android.Content.Res.ColorStateList.ValueOf(color);
        public void SetHintTextColor(Android.Content.Res.ColorStateList colors) => HintTextColors = colors;
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => TextSize = Android.Util.TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
        public void SetMinLines(int minLines) { }
        public void SetLines(int lines) => MaxLines = lines;
        public void SetSingleLine(bool singleLine) => MaxLines = singleLine ? 1 : int.MaxValue;
        public void SetSingleLine() => SetSingleLine(true);
        public void SetMaxHeight(int maxHeight) { }
        public void SetMaxWidth(int maxPixels) { }
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetAllCaps(bool allCaps) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetIncludeFontPadding(bool includepad) { }
        public void SetTextIsSelectable(bool selectable) { }
        public void SetCursorVisible(bool visible) { }
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetImeActionLabel(Java.Lang.ICharSequence label, Android.Views.InputMethods.ImeAction actionId) { }
        public void SetCompoundDrawables(Android.Graphics.Drawables.Drawable left, Android.Graphics.Drawables.Drawable top, Android.Graphics.Drawables.Drawable right, Android.Graphics.Drawables.Drawable bottom) { }
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
        public void SetShadowLayer(float radius, float dx, float dy, Color color) { }
        public void AddTextChangedListener(ITextWatcher watcher) => watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => watchers.Remove(watcher);
        public void SetOnEditorActionListener(IOnEditorActionListener l) => editorActionListener = l;
        public void OnEditorAction(Android.Views.InputMethods.ImeAction actionCode)
        {
            if (editorActionListener?.OnEditorAction(this, actionCode, null) == true) return;
            EditorAction?.Invoke(this, new EditorActionEventArgs(true, actionCode, null));
        }
        internal void Select(int start, int stop) { SelectionStart = start; SelectionEnd = stop; }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener : IJavaObject
        {
            bool OnEditorAction(TextView v, Android.Views.InputMethods.ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
            public KeyEvent Event { get; }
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
        public EditText(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public void SetSelection(int index) => Select(index, index);
        public void SetSelection(int start, int stop) => Select(start, stop);
        public void SelectAll() => Select(0, Length());
    }

    public class AutoCompleteTextView : EditText
    {
        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public IListAdapter Adapter { get; set; }
        public int Threshold { get; set; } = 2;
        public int DropDownHeight { get; set; }
        public int DropDownWidth { get; set; }
        public int DropDownVerticalOffset { get; set; }
        public bool IsPopupShowing { get; private set; }
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
        public void SetAdapter(IListAdapter adapter) => Adapter = adapter;
        public void SetAdapter<T>(ArrayAdapter<T> adapter) => Adapter = adapter;
        public void ShowDropDown() => IsPopupShowing = true;
        public void DismissDropDown() => IsPopupShowing = false;
        public void SetOnItemClickListener(AdapterView.IOnItemClickListener l) { }
        public void SetDropDownBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetDropDownBackgroundResource(int id) { }
        public bool EnoughToFilter() => Length() >= Threshold;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
        public bool Checked { get; set; }
        public Android.Content.Res.ColorStateList ButtonTintList { get; set; }
        public void SetButtonDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void Toggle() => Checked = !Checked;
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Android.Graphics.Drawables.Drawable Drawable { get; private set; }
        public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) => Drawable = drawable;
        public void SetImageResource(int resId) => Drawable = Resources.GetDrawable(resId);
        public void SetImageBitmap(Bitmap bm) => Drawable = new Android.Graphics.Drawables.BitmapDrawable(Resources, bm);
        public void SetColorFilter(Color color) { }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
        public void SetColorFilter(ColorFilter cf) { }
        public void ClearColorFilter() { }
        public void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            public static readonly ScaleType Center = new ScaleType();
            public static readonly ScaleType CenterCrop = new ScaleType();
            public static readonly ScaleType CenterInside = new ScaleType();
            public static readonly ScaleType FitCenter = new ScaleType();
            public static readonly ScaleType FitXy = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public int Progress { get; set; }
        public int Max { get; set; } = 100;
        public bool Indeterminate { get; set; }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface IFilterable : IJavaObject { Filter Filter { get; } }

    /// <summary>android.widget.HeaderViewListAdapter: the adapter a list with header or footer views shows, around the program's adapter.</summary>
    public class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
    {
        public HeaderViewListAdapter(IListAdapter adapter) { WrappedAdapter = adapter; }
        public IListAdapter WrappedAdapter { get; }
        public int Count => WrappedAdapter?.Count ?? 0;
        public Java.Lang.Object GetItem(int position) => WrappedAdapter?.GetItem(position);
        public long GetItemId(int position) => WrappedAdapter?.GetItemId(position) ?? -1;
        public View GetView(int position, View convertView, ViewGroup parent) => WrappedAdapter?.GetView(position, convertView, parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool HasStableIds => false;
        public void NotifyDataSetChanged() { }
        public void NotifyDataSetInvalidated() { }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Android.OS.BaseBundle.Wrap(this[position]);
    }

    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        protected readonly List<object> Items = new List<object>();
        private readonly Context context;
        public ArrayAdapter(Context context, int textViewResourceId) { this.context = context; }
        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IList objects) : this(context, textViewResourceId) { foreach (var o in objects) Items.Add(o); }
        public Context Context => context;
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => Android.OS.BaseBundle.Wrap(Items[position]);
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => convertView ?? new TextView(context) { Text = Items[position]?.ToString() };
        public virtual Filter Filter => null;
        public void Clear() => Items.Clear();
        public void Add(Java.Lang.Object item) => Items.Add(item);
        public void AddAll(System.Collections.ICollection items) { foreach (var o in items) Items.Add(o); }
        public void SetDropDownViewResource(int resource) { }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId) { }
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.ToList()) { }
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects.ToList()) { }
        public new T GetItem(int position) => (T)Items[position];
        public void Add(T item) => Items.Add(item);
    }

    /// <summary>android.widget.Filter: PerformFiltering then PublishResults, run when Filter is called.</summary>
    public abstract class Filter : Java.Lang.Object
    {
        protected Filter() { }
        protected Filter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        public virtual Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue) => resultValue == null ? null : new Java.Lang.String(resultValue.ToString());
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            var results = PerformFiltering(constraint);
            PublishResults(constraint, results);
        }
        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));

        public class FilterResults : Java.Lang.Object
        {
            public int Count { get; set; }
            public Java.Lang.Object Values { get; set; }
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int FirstVisiblePosition { get; protected set; }
        public int LastVisiblePosition { get; protected set; }
        public int Count { get; protected set; }
        public int SelectedItemPosition { get; protected set; } = -1;

        public interface IOnItemClickListener : IJavaObject
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public bool FastScrollEnabled { get; set; }
        public bool SmoothScrollbarEnabled { get; set; } = true;
        public bool StackFromBottom { get; set; }
        public ChoiceMode ChoiceMode { get; set; }
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;
        public void SetSelector(Android.Graphics.Drawables.Drawable sel) { }
        public void SetSelector(int resID) { }
        public void SmoothScrollToPosition(int position) => SetVisible(position, position);
        public void SmoothScrollBy(int distance, int duration) => ScrollBy(0, distance);
        public void SetOnScrollListener(IOnScrollListener l) { }
        /// <summary>What the list's scrolling tells its listeners.</summary>
        protected void SetVisible(int first, int last)
        {
            FirstVisiblePosition = first;
            LastVisiblePosition = last;
            Scroll?.Invoke(this, new ScrollEventArgs(this, first, last - first + 1, Count));
        }
        protected void SetScrollState(ScrollState state) => ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(this, state));

        public interface IOnScrollListener : IJavaObject
        {
            void OnScroll(AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount);
            void OnScrollStateChanged(AbsListView view, ScrollState scrollState);
        }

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

    public enum ChoiceMode { None = 0, Single = 1, Multiple = 2 }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        private IListAdapter adapter;
        public IListAdapter Adapter { get => adapter; set { adapter = value; Count = value?.Count ?? 0; } }
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
        public int DividerHeight { get; set; }
        public int HeaderViewsCount => 0;
        public int FooterViewsCount => 0;
        public bool ItemsCanFocus { get; set; }
        public void SetSelection(int position) => SetVisible(position, position);
        public void SetSelectionFromTop(int position, int y) => SetVisible(position, position);
        public void AddHeaderView(View v) { }
        public void AddFooterView(View v) { }
        public bool RemoveHeaderView(View v) => true;
        public bool RemoveFooterView(View v) => true;
    }

    public class PopupWindow : Java.Lang.Object
    {
        public bool IsShowing { get; private set; }
        public void Dismiss() => IsShowing = false;
        public void ShowAsDropDown(View anchor) => IsShowing = true;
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
        public int Height { get; set; }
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
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationWebEmailAddress = 208,
        NumberVariationPassword = 16, NumberFlagDecimal = 8192, NumberFlagSigned = 4096,
        TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768, TextFlagAutoComplete = 65536, TextFlagMultiLine = 131072, TextFlagImeMultiLine = 262144, TextFlagNoSuggestions = 524288,
    }

    [Flags]
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34, Paragraph = 51, Mark = 17, Point = 34 }

    [Flags]
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63, SeparatorLineBreakParagraph = 1 }

    [Flags]
    public enum ToHtmlOptions { ParagraphLinesConsecutive = 0, ParagraphLinesIndividual = 1 }

    public interface ISpanned : Java.Lang.ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
        SpanTypes GetSpanFlags(Java.Lang.Object tag);
        int NextSpanTransition(int start, int limit, Java.Lang.Class type);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(string text);
        IEditable Insert(int where, string text);
        IEditable Delete(int st, int en);
        IEditable Replace(int st, int en, string text);
        void Clear();
    }

    public interface IInputFilter : IJavaObject { }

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
        public char CharAt(int index) => Value[index];
        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new SpannableString(Value.Substring(start, end - start));
        public string SubSequence(int start, int end) => Value.Substring(start, end - start);
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) =>
            Spans.Where(s => s.start <= end && s.end >= start && (type == null || type.Type.IsInstanceOfType(s.what))).Select(s => s.what).ToArray();
        public int GetSpanStart(Java.Lang.Object tag) => Spans.Where(s => s.what == tag).Select(s => s.start).DefaultIfEmpty(-1).First();
        public int GetSpanEnd(Java.Lang.Object tag) => Spans.Where(s => s.what == tag).Select(s => s.end).DefaultIfEmpty(-1).First();
        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => Spans.Where(s => s.what == tag).Select(s => s.flags).FirstOrDefault();
        public int NextSpanTransition(int start, int limit, Java.Lang.Class type) =>
            Spans.SelectMany(s => new[] { s.start, s.end }).Where(p => p > start && p < limit).DefaultIfEmpty(limit).Min();
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { RemoveSpan(what); Spans.Add((what, start, end, flags)); }
        public void RemoveSpan(Java.Lang.Object what) => Spans.RemoveAll(s => s.what == what);
        public override string ToString() => Value;
    }

    public class SpannableString : SpannableStringInternal
    {
        public SpannableString(string source) : base(source) { }
        public SpannableString(Java.Lang.ICharSequence source) : base(source) { }
        public static SpannableString ValueOf(string source) => new SpannableString(source);
    }

    public class SpannedString : SpannableStringInternal
    {
        public SpannedString(string source) : base(source) { }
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
        public SpannableStringBuilder Append(Java.Lang.ICharSequence text)
        {
            var at = Value.Length;
            Append(text?.ToString());
            if (text is SpannableStringInternal s)
                foreach (var sp in s.GetSpans(0, s.Length(), null))
                    SetSpan(sp, at + s.GetSpanStart(sp), at + s.GetSpanEnd(sp), s.GetSpanFlags(sp));
            return this;
        }
        public IEditable Insert(int where, string text) => Replace(where, where, text);
        public IEditable Delete(int st, int en) => Replace(st, en, "");
        public void Clear() { Value = ""; Spans.Clear(); }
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
        public static int GetSelectionStart(Java.Lang.ICharSequence text) => (text as ISpanned)?.GetSpanStart(SelectionStart) ?? -1;
        public static int GetSelectionEnd(Java.Lang.ICharSequence text) => (text as ISpanned)?.GetSpanStart(SelectionEnd) ?? -1;
    }

    public class TextPaint : Paint
    {
        public TextPaint() { }
        public TextPaint(PaintFlags flags) : base(flags) { }
        public int BgColor { get; set; }
        public int LinkColor { get; set; }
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
        public int GetLineStart(int line) => Lines.Take(line).Sum(l => l.Length + 1);
        public int GetLineEnd(int line) => GetLineStart(line) + Lines[line].Length;
        public int GetLineTop(int line) => line * view.LineHeight;
        public int GetLineBottom(int line) => (line + 1) * view.LineHeight;
        public int Height => LineCount * view.LineHeight;
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;
        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);
        public static string HtmlEncode(string s) => System.Net.WebUtility.HtmlEncode(s);
        public static bool Equals(string a, string b) => a == b;

        public sealed class TruncateAt : Java.Lang.Object
        {
            public static readonly TruncateAt Start = new TruncateAt("START");
            public static readonly TruncateAt Middle = new TruncateAt("MIDDLE");
            public static readonly TruncateAt End = new TruncateAt("END");
            public static readonly TruncateAt Marquee = new TruncateAt("MARQUEE");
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
        public ImageSpan(Android.Graphics.Drawables.Drawable drawable, string source) { Source = source; }
        public string Source { get; }
    }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color; }
        public Color ForegroundColor { get; }
        public override void UpdateDrawState(TextPaint tp) => tp.Color = ForegroundColor;
    }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Color color) { BackgroundColor = color; }
        public Color BackgroundColor { get; }
        public override void UpdateDrawState(TextPaint tp) => tp.BgColor = BackgroundColor;
    }

    public class UnderlineSpan : CharacterStyle
    {
        public override void UpdateDrawState(TextPaint tp) => tp.UnderlineText = true;
    }

    public class StyleSpan : CharacterStyle
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
        public override void UpdateDrawState(TextPaint tp) { }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }

    public interface ITransformationMethod : IJavaObject { }

    public class BaseMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public virtual bool OnTouchEvent(Android.Widget.TextView widget, ISpannable buffer, MotionEvent e) => false;
    }

    public class ScrollingMovementMethod : BaseMovementMethod
    {
        public static IMovementMethod Instance { get; } = new ScrollingMovementMethod();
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

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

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

        public static bool AddLinks(Android.Widget.TextView text, MatchOptions mask)
        {
            var s = new SpannableString(text.Text);
            var found = AddLinks(s, mask);
            if (found) text.TextFormatted = s;
            return found;
        }
    }
}
