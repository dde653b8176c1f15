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
        public ContextThemeWrapper(Context @base, int themeResId) : base(@base) { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum SoftInput { StateUnspecified = 0, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterHorizontal = 1, CenterVertical = 16, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119 }

    public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }

    [Flags]
    public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LightStatusBar = 8192, LayoutStable = 256, LayoutFullscreen = 1024, Immersive = 2048 }

    [Flags]
    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    [Flags]
    public enum WindowManagerFlags { Secure = 8192, KeepScreenOn = 128, DrawsSystemBarBackgrounds = unchecked((int)0x80000000), TranslucentStatus = 67108864, Fullscreen = 1024 }

    public enum ImportantForAccessibility { Auto = 0, Yes = 1, No = 2, NoHideDescendants = 4 }

    public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }

    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }

    public enum ScrollbarStyles { InsideOverlay = 0, InsideInset = 16777216, OutsideOverlay = 33554432, OutsideInset = 50331648 }

    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Tab = 61, Menu = 82, Search = 84 }

    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public bool IsShiftPressed => false;
    }

    [Flags]
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255, PointerIndexMask = 65280, PointerIndexShift = 8 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        private MotionEvent(MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; RawX = x; RawY = y; }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y) { DownTime = downTime, EventTime = eventTime };
        public static MotionEvent Obtain(MotionEvent other) => new MotionEvent(other.Action, other.X, other.Y) { DownTime = other.DownTime, EventTime = other.EventTime };
        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public int ActionIndex => ((int)Action & (int)MotionEventActions.PointerIndexMask) >> 8;
        public float X { get; private set; }
        public float Y { get; private set; }
        public float RawX { get; }
        public float RawY { get; }
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public int PointerCount => 1;
        public float GetX() => X;
        public float GetY() => Y;
        public float GetX(int pointerIndex) => X;
        public float GetY(int pointerIndex) => Y;
        public float GetRawX(int pointerIndex) => RawX;
        public float GetRawY(int pointerIndex) => RawY;
        public int GetPointerId(int pointerIndex) => 0;
        public int FindPointerIndex(int pointerId) => pointerId == 0 ? 0 : -1;
        public void SetLocation(float x, float y) { X = x; Y = y; }
        public void OffsetLocation(float deltaX, float deltaY) { X += deltaX; Y += deltaY; }
        public void Recycle() { }
    }

    public class MeasureSpec
    {
        public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
        public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
    }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = unchecked((int)0x80000000) }

    public interface IMenu : IJavaObject { }
    public interface IMenuItem : IJavaObject { int ItemId { get; } }
    public class MenuInflater : Java.Lang.Object { public void Inflate(int menuRes, IMenu menu) { } }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => new FrameLayoutView(context);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => new FrameLayoutView(context);
        private sealed class FrameLayoutView : ViewGroup { public FrameLayoutView(Context c) : base(c) { } }
    }

    public interface IWindowManager : IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics) { outMetrics.WidthPixels = 360; outMetrics.HeightPixels = 640; }
        public void GetSize(Point outSize) { outSize.X = 360; outSize.Y = 640; }
        public int Width => 360;
        public int Height => 640;
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(-1, -1) { }
        public WindowManagerFlags Flags { get; set; }
        public SoftInput SoftInputMode { get; set; }
        public float ScreenBrightness { get; set; } = -1;
        public float DimAmount { get; set; }
        public GravityFlags Gravity { get; set; }
    }

    public class Window : Java.Lang.Object
    {
        private sealed class Manager : Java.Lang.Object, IWindowManager { public Display DefaultDisplay { get; } = new Display(); }
        public View DecorView { get; } = new View(null);
        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
        public IWindowManager WindowManager { get; } = new Manager();
        public Color StatusBarColor { get; private set; }
        public Color NavigationBarColor { get; set; }
        public View CurrentFocus => null;
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
        public void SetNavigationBarColor(Color color) => NavigationBarColor = color;
        public void SetBackgroundDrawableResource(int resId) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;
        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);
        public void SetLayout(int width, int height) { }
        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
        public View FindViewById(int id) => null;
        public T FindViewById<T>(int id) where T : View => null;
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> layout = new List<IOnGlobalLayoutListener>();
        public bool IsAlive => true;
        public event EventHandler GlobalLayout;
        public event EventHandler<PreDrawEventArgs> PreDraw;
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => layout.Add(listener);
        public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener) => layout.Remove(listener);
        public void RemoveGlobalOnLayoutListener(IOnGlobalLayoutListener listener) => layout.Remove(listener);
        public void DispatchOnGlobalLayout()
        {
            foreach (var l in layout.ToList()) l.OnGlobalLayout();
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }

        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }

        public class PreDrawEventArgs : EventArgs
        {
            public bool Handled { get; set; }
        }
    }

    /// <summary>android.view.View: keeps what is set on it; listeners run when the program performs a click or touch.</summary>
    [Register("android/view/View")]
    public class View : Java.Lang.Object
    {
        public const int ImportantForAutofillAuto = 0;
        public const int ImportantForAutofillYes = 1;
        public const int ImportantForAutofillNo = 2;
        public const int ImportantForAutofillYesExcludeDescendants = 4;
        public const int ImportantForAutofillNoExcludeDescendants = 8;

        private IOnClickListener clickListener;
        private IOnTouchListener touchListener;
        private readonly Dictionary<int, Java.Lang.Object> tags = new Dictionary<int, Java.Lang.Object>();

        public View(Context context) { Context = context ?? Android.App.Application.Context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { }
        public View(Context context, Android.Util.IAttributeSet attrs, int defStyleAttr) : this(context) { }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = Android.App.Application.Context; }

        public Context Context { get; }
        public Android.Content.Res.Resources Resources => Context.Resources;
        public int Id { get; set; }
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool IsFocused { get; private set; }
        public bool HasFocus => IsFocused;
        public bool Selected { get; set; }
        public bool Activated { get; set; }
        public bool IsShown => Visibility == ViewStates.Visible;
        public bool IsAttachedToWindow => Parent != null;
        public bool IsLaidOut => true;
        public bool IsInTouchMode => true;
        public bool HorizontalScrollBarEnabled { get; set; }
        public bool VerticalScrollBarEnabled { get; set; }
        public bool ScrollbarFadingEnabled { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool SoundEffectsEnabled { get; set; } = true;
        public bool HapticFeedbackEnabled { get; set; }
        public bool ClipToOutline { get; set; }
        public bool FitsSystemWindows { get; set; }
        public ScrollbarStyles ScrollBarStyle { get; set; }
        public OverScrollMode OverScrollMode { get; set; }
        public float Alpha { get; set; } = 1f;
        public float Elevation { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
        public float Rotation { get; set; }
        public float PivotX { get; set; }
        public float PivotY { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int MinimumHeight { get; set; }
        public int MinimumWidth { get; set; }
        public int ScrollX { get; set; }
        public int ScrollY { get; set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int PaddingStart => PaddingLeft;
        public int PaddingEnd => PaddingRight;
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public ImportantForAccessibility ImportantForAccessibility { get; set; }
        public int ImportantForAutofill { get; set; }
        public LayoutDirection LayoutDirection { get; set; }
        public string ContentDescription { get; set; }
        public Android.Graphics.Drawables.Drawable Background { get; set; }
        public Android.Graphics.Drawables.Drawable Foreground { get; set; }
        public Android.Animation.StateListAnimator StateListAnimator { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView => Parent is View p ? p.RootView : this;
        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();
        public IBinder WindowToken => null;
        public Android.Views.Animations.Animation Animation { get; set; }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public event EventHandler<KeyEventArgs> KeyPress;
        public event EventHandler<LayoutChangeEventArgs> LayoutChange;
        public event EventHandler ViewAttachedToWindow;
        public event EventHandler ViewDetachedFromWindow;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;
        public void SetOnLongClickListener(IOnLongClickListener l) { }
        public void SetOnFocusChangeListener(IOnFocusChangeListener l) { }
        public void SetOnKeyListener(IOnKeyListener l) { }
        public void SetOnScrollChangeListener(IOnScrollChangeListener l) { }
        public void AddOnLayoutChangeListener(IOnLayoutChangeListener l) { }
        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener l) { }
        public virtual bool PerformClick()
        {
            clickListener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return clickListener != null || Click != null;
        }
        public bool PerformLongClick() { var e = new LongClickEventArgs(true); LongClick?.Invoke(this, e); return e.Handled; }
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Touch != null) { var a = new TouchEventArgs(true, e); Touch(this, a); if (a.Handled) return true; }
            return OnTouchEvent(e);
        }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
        public virtual void Draw(Canvas canvas) => OnDraw(canvas);
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected virtual void OnAttachedToWindow() { ViewAttachedToWindow?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnDetachedFromWindow() { ViewDetachedFromWindow?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, l, t, oldl, oldt));
        protected virtual void OnFocusChanged(bool gainFocus, FocusSearchDirection direction, Rect previouslyFocusedRect) => FocusChange?.Invoke(this, new FocusChangeEventArgs(gainFocus));
        protected virtual void OnVisibilityChanged(View changedView, ViewStates visibility) { }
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
        public void SetPaddingRelative(int start, int top, int end, int bottom) => SetPadding(start, top, end, bottom);
        public virtual void SetBackgroundColor(Color color) => Background = new Android.Graphics.Drawables.ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = Resources.GetDrawable(resid);
        public void SetBackground(Android.Graphics.Drawables.Drawable background) => Background = background;
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable background) => Background = background;
        public void SetMinimumHeight(int minHeight) => MinimumHeight = minHeight;
        public void SetMinimumWidth(int minWidth) => MinimumWidth = minWidth;
        public void SetX(float x) => TranslationX = x - Left;
        public void SetY(float y) => TranslationY = y - Top;
        public float GetX() => Left + TranslationX;
        public float GetY() => Top + TranslationY;
        public void SetTag(int key, Java.Lang.Object tag) => tags[key] = tag;
        public Java.Lang.Object GetTag(int key) => tags.TryGetValue(key, out var t) ? t : null;
        public virtual bool RequestFocus(FocusSearchDirection direction, Rect previouslyFocusedRect) { IsFocused = true; OnFocusChanged(true, direction, previouslyFocusedRect); return true; }
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down, null);
        public virtual void ClearFocus() { if (IsFocused) { IsFocused = false; OnFocusChanged(false, 0, null); } }
        public View FindFocus() => IsFocused ? this : null;
        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public virtual View FindViewWithTag(Java.Lang.Object tag) => Equals(Tag, tag) ? this : null;
        public void Invalidate() { }
        public void PostInvalidate() { }
        public void PostInvalidateOnAnimation() { }
        public void RequestLayout() { }
        public void ForceLayout() { }
        public bool Post(Action action) { action(); return true; }
        public bool Post(Java.Lang.IRunnable action) { action.Run(); return true; }
        public bool PostDelayed(Action action, long delayMillis) => new Android.OS.Handler().PostDelayed(action, delayMillis);
        public bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) => new Android.OS.Handler().PostDelayed(action, delayMillis);
        public bool RemoveCallbacks(Java.Lang.IRunnable action) => true;
        public virtual void ScrollTo(int x, int y) { var (ox, oy) = (ScrollX, ScrollY); ScrollX = x; ScrollY = y; OnScrollChanged(x, y, ox, oy); }
        public virtual void ScrollBy(int x, int y) => ScrollTo(ScrollX + x, ScrollY + y);
        public bool CanScrollVertically(int direction) => direction < 0 ? ScrollY > 0 : ComputeVerticalScrollOffset() + ComputeVerticalScrollExtent() < ComputeVerticalScrollRange();
        public bool CanScrollHorizontally(int direction) => direction < 0 ? ScrollX > 0 : ComputeHorizontalScrollOffset() + ComputeHorizontalScrollExtent() < ComputeHorizontalScrollRange();
        public void GetLocationOnScreen(int[] outLocation) { outLocation[0] = Left; outLocation[1] = Top; }
        public void GetLocationInWindow(int[] outLocation) { outLocation[0] = Left; outLocation[1] = Top; }
        public bool GetGlobalVisibleRect(Rect r) { r.Set(Left, Top, Right, Bottom); return true; }
        public void GetHitRect(Rect outRect) => outRect.Set(Left, Top, Right, Bottom);
        public void GetDrawingRect(Rect outRect) => outRect.Set(ScrollX, ScrollY, ScrollX + Width, ScrollY + Height);
        public bool PerformHapticFeedback(FeedbackConstants feedbackConstant) => true;
        public void BringToFront() { }
        public void SetLayerType(LayerType layerType, Paint paint) { }
        public void SetWillNotDraw(bool willNotDraw) { }
        public void SetOutlineProvider(ViewOutlineProvider provider) { }
        public void SetFocusable(ViewFocusability focusable) => Focusable = focusable != ViewFocusability.NotFocusable;
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator();
        public void StartAnimation(Android.Views.Animations.Animation animation) => Animation = animation;
        public void ClearAnimation() => Animation = null;
        public void CancelLongPress() { }
        public void SetOnApplyWindowInsetsListener(IOnApplyWindowInsetsListener listener) { }

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange(View v, bool hasFocus); }
        public interface IOnKeyListener : IJavaObject { bool OnKey(View v, Keycode keyCode, KeyEvent e); }
        public interface IOnScrollChangeListener : IJavaObject { void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY); }
        public interface IOnLayoutChangeListener : IJavaObject { void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom); }
        public interface IOnApplyWindowInsetsListener : IJavaObject { }

        public class LongClickEventArgs : EventArgs { public LongClickEventArgs(bool handled) { Handled = handled; } public bool Handled { get; set; } }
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
        public class LayoutChangeEventArgs : EventArgs { }
    }

    public enum WindowFeatures { NoTitle = 1, Progress = 2, ActionBar = 8, ActionBarOverlay = 9 }

    public enum ViewFocusability { NotFocusable = 0, Focusable = 1, FocusableAuto = 16 }

    public enum LayerType { None = 0, Software = 1, Hardware = 2 }

    public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }

    public class ViewOutlineProvider : Java.Lang.Object
    {
        public static ViewOutlineProvider Background { get; } = new ViewOutlineProvider();
    }

    public class ViewPropertyAnimator : Java.Lang.Object
    {
        public ViewPropertyAnimator Alpha(float value) => this;
        public ViewPropertyAnimator TranslationX(float value) => this;
        public ViewPropertyAnimator TranslationY(float value) => this;
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public void Start() { }
        public void Cancel() { }
    }

    public interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public int ChildCount => children.Count;
        public bool ClipChildren { get; set; } = true;
        public bool ClipToPadding { get; set; } = true;
        public DescendantFocusability DescendantFocusability { get; set; }
        public bool DisallowIntercept { get; private set; }
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
            OnViewAdded(child);
        }
        public virtual void AddView(View child, LayoutParams @params) { child.LayoutParameters = @params; AddView(child); }
        public virtual void AddView(View child, int width, int height) => AddView(child, new LayoutParams(width, height));
        public virtual void AddView(View child, int index, LayoutParams @params) { child.LayoutParameters = @params; AddView(child, index); }
        public virtual void RemoveView(View view) { if (children.Remove(view)) { view.Parent = null; OnViewRemoved(view); } }
        public void RemoveViewAt(int index) => RemoveView(children[index]);
        public virtual void RemoveAllViews() { foreach (var c in children.ToList()) RemoveView(c); }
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
        public void SetClipChildren(bool clipChildren) => ClipChildren = clipChildren;
        public void SetClipToPadding(bool clipToPadding) => ClipToPadding = clipToPadding;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) { Width = source.Width; Height = source.Height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }

    public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }

    /// <summary>android.view.GestureDetector: turns touches into the gestures its listener is told of.</summary>
    public class GestureDetector : Java.Lang.Object
    {
        private readonly IOnGestureListener listener;
        private MotionEvent down;
        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }
        public GestureDetector(IOnGestureListener listener) { this.listener = listener; }
        public bool IsLongpressEnabled { get; set; } = true;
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

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
        }
    }

    public class VelocityTracker : Java.Lang.Object
    {
        public static VelocityTracker Obtain() => new VelocityTracker();
        public void AddMovement(MotionEvent e) { }
        public void ComputeCurrentVelocity(int units) { }
        public float XVelocity => 0;
        public float YVelocity => 0;
        public void Recycle() { }
    }

    public sealed class ViewConfiguration : Java.Lang.Object
    {
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        public int ScaledTouchSlop => 8;
        public int ScaledMinimumFlingVelocity => 50;
        public int ScaledMaximumFlingVelocity => 8000;
        public static int TapTimeout => 100;
        public static int LongPressTimeout => 500;
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    [Flags]
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    [Flags]
    public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }

    [Flags]
    public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7, ImeFlagNoExtractUi = 0x10000000, ImeFlagNoFullscreen = 0x2000000, ImeMaskAction = 255 }

    [Flags]
    public enum ImeFlags { NoExtractUi = 0x10000000, NoFullscreen = 0x2000000, NoPersonalizedLearning = 0x1000000 }

    /// <summary>The soft keyboard: whether it is showing is kept.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool IsActive => Showing;
        public bool Showing { get; private set; }
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) { var was = Showing; Showing = false; return was; }
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) { Showing = true; return true; }
        public bool ShowSoftInput(Android.Views.View view, ShowSoftInputFlags flags) { Showing = true; return true; }
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => Showing = !Showing;
        public void RestartInput(Android.Views.View view) { }
        public bool IsAcceptingText => Showing;
    }
}

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public IInterpolator Interpolator { get; set; }
        public void SetAnimationListener(IAnimationListener listener) { }

        public interface IAnimationListener : IJavaObject
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }
    }

    public interface IInterpolator : IJavaObject { }

    public class AlphaAnimation : Animation { public AlphaAnimation(float fromAlpha, float toAlpha) { } }

    public class TranslateAnimation : Animation { public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { } }

    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator { }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator { }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new Animation();
    }
}

namespace Android.Animation
{
    public class StateListAnimator : Java.Lang.Object { }

    public class ValueAnimator : Java.Lang.Object
    {
        public static float DurationScale => 1f;
    }
}
