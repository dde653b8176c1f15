// Stand-in for Android (Mono.Android): not the real Mono.Android. android.view: views keep their
// properties and children and raise their listeners when called; there is no screen to draw on.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.OS;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public enum ViewStates { Gone = 8 }

    [Flags]
    public enum SoftInput { AdjustResize = 16 }

    [Flags]
    public enum GravityFlags { CenterHorizontal = 1, Start = 8388611, End = 8388613 }

    public enum FocusSearchDirection { }

    [Flags]
    public enum SystemUiFlags { LightStatusBar = 8192 }

    [Flags]
    public enum StatusBarVisibility { }

    public enum ScrollbarStyles { OutsideOverlay = 33554432 }

    public enum Keycode { Enter = 66, Del = 67 }

    public enum KeyEventActions { Down = 0, Up = 1 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    [Flags]
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, PointerDown = 5, Mask = 255 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; RawX = x; RawY = y; }
        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.Action, other.X, other.Y) { DownTime = other.DownTime, EventTime = other.EventTime };
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y) { DownTime = downTime, EventTime = eventTime };
        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public float X { get; private set; }
        public float Y { get; private set; }
        public float RawX { get; }
        public float RawY { get; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public float GetX() => X;
        public float GetY() => Y;
        public float GetY(int pointerIndex) => Y;
        public int GetPointerId(int pointerIndex) => 0;
        public int FindPointerIndex(int pointerId) => pointerId == 0 ? 0 : -1;
    }

    public class MeasureSpec
    {
        public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => new FrameLayoutView(context);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => new FrameLayoutView(context);

        /// <summary>
        /// A layout inflated from its resource id. The layouts' XML is not here, so a view the program asks of the layout
        /// by id is made as the type the caller takes it as (FindViewById&lt;T&gt;'s T, or the cast or type test right after
        /// FindViewById in the caller) and kept as the layout's child, with what is set on it, for the next ask.
        /// </summary>
        private sealed class FrameLayoutView : ViewGroup
        {
            private static Dictionary<short, System.Reflection.Emit.OpCode> opCodes;
            public FrameLayoutView(Context c) : base(c) { }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public override View FindViewById(int id) => FindViewById(id, CallerCast(new System.Diagnostics.StackFrame(1)));

            internal override View FindViewById(int id, Type asked)
            {
                var found = base.FindViewById(id);
                if (found != null || asked == null || !typeof(View).IsAssignableFrom(asked) || asked.IsAbstract || asked.GetConstructor(new[] { typeof(Context) }) == null)
                    return found;
                var view = (View)Activator.CreateInstance(asked, Context);
                view.Id = id;
                AddView(view);
                return view;
            }

            /// <summary>The type of the castclass or isinst that follows the caller's call of FindViewById, if one does.</summary>
            private static Type CallerCast(System.Diagnostics.StackFrame frame)
            {
                var method = frame.GetMethod();
                var il = method?.GetMethodBody()?.GetILAsByteArray();
                var offset = frame.GetILOffset();
                if (il == null || offset < 0)
                    return null;
                opCodes ??= typeof(System.Reflection.Emit.OpCodes).GetFields().Select(f => (System.Reflection.Emit.OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
                var typeArguments = method.DeclaringType?.IsGenericType == true ? method.DeclaringType.GetGenericArguments() : null;
                var methodArguments = method.IsGenericMethod ? method.GetGenericArguments() : null;
                Type cast = null;
                var distance = int.MaxValue;
                var afterCall = -1;
                for (var at = 0; at < il.Length;)
                {
                    var start = at;
                    var code = opCodes[il[at] == 0xFE ? (short)(0xFE00 | il[at + 1]) : il[at]];
                    at += code.Size;
                    var token = at + 4 <= il.Length ? BitConverter.ToInt32(il, at) : 0;
                    at += code.OperandType switch
                    {
                        System.Reflection.Emit.OperandType.InlineNone => 0,
                        System.Reflection.Emit.OperandType.ShortInlineBrTarget or System.Reflection.Emit.OperandType.ShortInlineI or System.Reflection.Emit.OperandType.ShortInlineVar => 1,
                        System.Reflection.Emit.OperandType.InlineVar => 2,
                        System.Reflection.Emit.OperandType.InlineI8 or System.Reflection.Emit.OperandType.InlineR => 8,
                        System.Reflection.Emit.OperandType.InlineSwitch => 4 + 4 * token,
                        _ => 4,
                    };
                    if (afterCall >= 0 && Math.Abs(afterCall - offset) < distance)
                    {
                        distance = Math.Abs(afterCall - offset);
                        cast = null;
                        if (code == System.Reflection.Emit.OpCodes.Castclass || code == System.Reflection.Emit.OpCodes.Isinst)
                        {
                            try { cast = method.Module.ResolveType(token, typeArguments, methodArguments); }
                            catch (ArgumentException) { }
                        }
                    }
                    afterCall = -1;
                    if (code == System.Reflection.Emit.OpCodes.Callvirt || code == System.Reflection.Emit.OpCodes.Call)
                    {
                        try { if (method.Module.ResolveMethod(token, typeArguments, methodArguments).Name == nameof(FindViewById)) afterCall = start; }
                        catch (ArgumentException) { }
                    }
                }
                return cast;
            }
        }
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public SoftInput SoftInputMode { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        public View DecorView { get; } = new View(null);
        public Color StatusBarColor { get; private set; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetBackgroundDrawableResource(int resId) { }
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> layout = new List<IOnGlobalLayoutListener>();
        public bool IsAlive => true;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => layout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => layout.Remove(listener);

        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }
    }

    /// <summary>android.view.View: keeps what is set on it; listeners run when the program performs a click or touch.</summary>
    [Register("android/view/View")]
    public class View : Java.Lang.Object
    {
        private IOnClickListener clickListener;
        private IOnTouchListener touchListener;

        public View(Context context) { Context = context ?? Android.App.Application.Context; }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Android.App.Application.Context; }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Clickable { get; set; }
        public bool IsFocused { get; private set; }
        public bool HorizontalScrollBarEnabled { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool ScrollbarFadingEnabled { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int MinimumWidth { get; set; }
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
        public IBinder WindowToken => null;

        public event EventHandler Click;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler ViewAttachedToWindow;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        public virtual bool PerformClick()
        {
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return clickListener != null || Click != null;
        }
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Touch != null) { var a = new TouchEventArgs(true, e); Touch(this, a); if (a.Handled) return true; }
            return OnTouchEvent(e);
        }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnAttachedToWindow() { ViewAttachedToWindow?.Invoke(this, EventArgs.Empty); }
        internal void AttachToWindow() => OnAttachedToWindow();
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, l, t, oldl, oldt));
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) => FocusChange?.Invoke(this, new FocusChangeEventArgs(gainFocus));
        protected virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnWindowFocusChanged(bool hasWindowFocus) { }
        public virtual void ComputeScroll() { }
        protected virtual int ComputeVerticalScrollRange() => Height;
        protected virtual int ComputeVerticalScrollOffset() => ScrollY;
        protected virtual int ComputeVerticalScrollExtent() => Height;
        protected virtual int ComputeHorizontalScrollRange() => Width;
        protected virtual int ComputeHorizontalScrollOffset() => ScrollX;
        protected virtual int ComputeHorizontalScrollExtent() => Width;
        protected void InitializeScrollbars(Android.Content.Res.TypedArray a) { }
        protected bool AwakenScrollBars() => (VerticalScrollBarEnabled || HorizontalScrollBarEnabled) && ScrollbarFadingEnabled;
        public void SetFadingEdgeLength(int length) { }
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }
        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            var (ow, oh) = (Width, Height);
            Left = l; Top = t; Right = r; Bottom = b;
            if (changed) OnSizeChanged(Width, Height, ow, oh);
            OnLayout(changed, l, t, r, b);
        }
        public virtual void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        public virtual void SetBackgroundColor(Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = Resources.GetDrawable(resid);
        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect) { IsFocused = true; OnFocusChanged(true, direction, previouslyFocusedRect); return true; }
        public virtual void ClearFocus() { if (IsFocused) { IsFocused = false; OnFocusChanged(false, 0, null); } }
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id, typeof(T)) as T;
        internal virtual View FindViewById(int id, Type asked) => FindViewById(id);
        public virtual View FindViewWithTag(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;
        public void Invalidate() { }
        public bool PostDelayed(Action action, long delayMillis) => new Android.OS.Handler().PostDelayed(action, delayMillis);
        public bool CanScrollVertically(int direction) => direction < 0 ? ScrollY > 0 : ComputeVerticalScrollOffset() + ComputeVerticalScrollExtent() < ComputeVerticalScrollRange();

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public class TouchEventArgs : EventArgs { public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
        public class KeyEventArgs : EventArgs { public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } }
        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY) { V = v; ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public View V { get; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }
    }

    public enum WindowFeatures { NoTitle = 1 }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ChildCount => children.Count;
        public bool DisallowIntercept { get; private set; }
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
            OnViewAdded(child);
        }
        public virtual void RemoveView(View view) { if (children.Remove(view)) { view.Parent = null; OnViewRemoved(view); } }
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (!DisallowIntercept && OnInterceptTouchEvent(e)) return OnTouchEvent(e);
            foreach (var c in children.AsEnumerable().Reverse())
                if (c.DispatchTouchEvent(e)) return true;
            return base.DispatchTouchEvent(e);
        }
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            DisallowIntercept = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }
        public override View FindViewById(int id) => base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        public override View FindViewWithTag(Java.Lang.Object tag) => base.FindViewWithTag(tag) ?? children.Select(c => c.FindViewWithTag(tag)).FirstOrDefault(v => v != null);
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>android.view.GestureDetector: turns touches into the gestures its listener is told of.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener listener;
        private MotionEvent down;
        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    down = MotionEvent.Obtain(e);
                    return listener.OnDown(e);
                case MotionEventActions.Move:
                    return down != null && listener.OnScroll(down, e, down.GetX() - e.GetX(), down.GetY() - e.GetY());
                case MotionEventActions.Up:
                    var handled = down != null && Math.Abs(down.GetX() - e.GetX()) < 8 && Math.Abs(down.GetY() - e.GetY()) < 8 && listener.OnSingleTapUp(e);
                    down = null;
                    return handled;
            }
            return false;
        }

        public interface IOnGestureListener : IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }
    }

    public sealed class ViewConfiguration : Java.Lang.Object
    {
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        public int ScaledTouchSlop => 8;
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1 }

    [Flags]
    public enum ShowFlags { Forced = 2 }

    [Flags]
    public enum ImeAction { Unspecified = 0, Done = 6 }

    /// <summary>The soft keyboard: whether it is showing is kept.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool Showing { get; private set; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = Showing; Showing = false; return was; }
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) { Showing = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => Showing = !Showing;
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : IJavaObject { }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object { }
}
