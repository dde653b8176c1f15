/*
 * Extends the AppCompat navigation renderer on Android in three ways: it tells pages when they
 * appear and disappear, it routes the toolbar's up button through the current page, and it draws a
 * badge dot on the toolbar's drawer-arrow icon from a notification count. Whenever the current
 * page changes, the old page and its selected tab are notified, the new ones are recorded, and for
 * a tabbed page later tab switches are followed. Toolbar work is deferred and repeated after
 * window attachment, configuration changes and page changes, because the toolbar is looked up in
 * the activity by resource id. The badge drawable replaces the toolbar's arrow drawable, and one
 * subscription to the page's count keeps it current.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.Graphics.Drawable;
using AndroidX.AppCompat.Widget;
using BelriVo.Core.Logging;
using BelriVo.Core.UI.Resources;
using BelriVo.Core.UI.ViewModels;
using BelriVo.Core.UI.Views;
using Google.Android.Material.AppBar;
using Google.Android.Material.Tabs;
using Reactive.Bindings;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace BelriVo.Core.Droid.Renderers
{
    public class CustomNavigationPageRenderer : NavigationPageRenderer, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Set once by Dispose. The event handlers and toolbar updates check it, so callbacks that
        /// arrive after disposal do nothing.
        /// </summary>
        private bool _disposed { get; set; } = false;
        private const string LogTag = nameof(CustomNavigationPageRenderer);

        /// <summary>
        /// The page currently shown by the navigation stack.
        /// </summary>
        protected Page CurrentPage;
        /// <summary>
        /// The selected tab when CurrentPage is a TabbedPage; null for any other page.
        /// </summary>
        protected Page CurrentChildPage;
        /// <summary>
        /// Subscription to the current page's notification count; it is replaced on each badge
        /// refresh.
        /// </summary>
        private IDisposable _notificationCountSubscription;

        public CustomNavigationPageRenderer(Context context) : base(context)
        {
        }

        [Obsolete]
        public CustomNavigationPageRenderer(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        [System.Security.SecuritySafeCritical]
        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            if (_disposed)
            {
                return;
            }

            base.OnElementChanged(e);
            // Starts lifecycle notifications and tab tracking for the page that is shown when the
            // element is attached.
            InitializeCurrentPage(e.NewElement.CurrentPage);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Reruns the deferred toolbar setup each time the renderer is attached to a window.
            InitializeToolbar();
        }

        [System.Security.SecuritySafeCritical]
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_disposed)
            {
                return;
            }

            base.OnElementPropertyChanged(sender, e);
            // The property name is matched as a string. If sender is not a NavigationPage, null is
            // passed through and both page fields are cleared.
            if (e.PropertyName == "CurrentPage")
            {
                InitializeCurrentPage((sender as NavigationPage)?.CurrentPage);
            }
        }

        /// <summary>
        /// Switches lifecycle tracking to a new current page. The old selected tab and then the old
        /// page get OnPageDisappeared, then the new page and its selected tab get OnPageAppeared,
        /// and finally the toolbar is refreshed. Pages without IPageChangedHandler are skipped, and
        /// a null page clears both fields.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal void InitializeCurrentPage(Page currentPage)
        {
            (CurrentChildPage as IPageChangedHandler)?.OnPageDisappeared();
            (CurrentPage as IPageChangedHandler)?.OnPageDisappeared();
            CurrentPage = currentPage;
            // This must run before the appear calls, so that CurrentChildPage already points at
            // the new page's selected tab.
            InitializeCurrentChildPage(CurrentPage);
            (CurrentPage as IPageChangedHandler)?.OnPageAppeared();
            (CurrentChildPage as IPageChangedHandler)?.OnPageAppeared(); // As we already subscribe CurrentPageChanged event

            // The badge depends on the new page's binding context, so the toolbar is refreshed
            // after the switch.
            InitializeToolbar();
        }

        /// <summary>
        /// For a TabbedPage, subscribes to tab switches and records the selected tab; for any other
        /// page, clears the child.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal void InitializeCurrentChildPage(Page currentPage)
        {
            if (currentPage is TabbedPage tabbedPage)
            {
                // Removing the handler before adding it keeps a single subscription when the same
                // tabbed page becomes current again.
                tabbedPage.CurrentPageChanged -= this.CurrentPageChanged;
                tabbedPage.CurrentPageChanged += this.CurrentPageChanged;

                CurrentChildPage = tabbedPage.CurrentPage;
            }
            else
            {
                CurrentChildPage = null;
            }
        }

        [System.Security.SecuritySafeCritical]
        internal void CurrentPageChanged(object sender, EventArgs e)
        {
            (CurrentChildPage as IPageChangedHandler)?.OnPageDisappeared();
            // sender is the TabbedPage. A tab switch notifies only the old and new tabs, not the
            // container page.
            CurrentChildPage = (sender as TabbedPage)?.CurrentPage;
            (CurrentChildPage as IPageChangedHandler)?.OnPageAppeared();
        }

        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            if (_disposed)
            {
                return;
            }

            base.OnConfigurationChanged(newConfig);
            // Reapplies the up-button listener and the badge after a configuration change.
            InitializeToolbar();
        }

        /// <summary>
        /// Because this is async void, callers continue at once and the two updates run 50 ms
        /// later. Exceptions thrown in those updates are not returned to the caller.
        /// </summary>
        async private void InitializeToolbar()
        {
            await Task.Delay(50);
            UpdateNavigationClick();
            UpdateBadgeNavigationIcon();
        }

        private void UpdateNavigationClick()
        {
            if (_disposed)
            {
                return;
            }

            Toolbar toolbar = FindToolBar();

            if (toolbar != null)
            {
                // The renderer itself is the listener, so up-button clicks arrive in OnClick
                // below; this replaces any listener the toolbar already had.
                toolbar.SetNavigationOnClickListener(this);
            }
        }

        [System.Security.SecuritySafeCritical]
        void Android.Views.View.IOnClickListener.OnClick(Android.Views.View v)
        {
            // Exact type comparison: only a view whose runtime type is AppCompatImageButton
            // triggers navigation, not a subclass. A null view fails the check.
            if (typeof(AppCompatImageButton).Equals(v?.GetType()))
            {
                var activity = this.Context as Android.App.Activity;
                // The selected tab takes precedence over the container page in handling up
                // navigation.
                NavigateUp(activity, CurrentChildPage != null ? CurrentChildPage : CurrentPage);
            }
        }

        [System.Security.SecuritySafeCritical]
        private void NavigateUp(Android.App.Activity activity, Page currentPage)
        {
            // Only an explicit true from OnNavigateUpButtonPressed stops the default handling. A
            // false result, or a page without the interface, falls through to disposal and back.
            if ((currentPage as INavigateUpHandler)?.OnNavigateUpButtonPressed() == true)
            {
                return;
            }// Don't pop when current page handles it.

            (currentPage as IDisposable)?.Dispose();

            // Back is handed to the activity's back handling. If Context is not an Activity, the
            // page has still been disposed but no back action runs.
            if (activity != null)
            {
                activity.OnBackPressed();
            }
        }

        [System.Security.SecuritySafeCritical]
        private void UpdateBadgeNavigationIcon()
        {
            if (_disposed)
            {
                return;
            }

            _notificationCountSubscription?.Dispose(); // Dispose existing badge count subscription if needed.

            // The count comes from the outer current page's binding context, not from the selected
            // tab. If there is no count, no badge is installed, and the old subscription has
            // already been dropped.
            ReactiveProperty<int> notificationCount = (CurrentPage?.BindingContext as INotificationCountGetter)?.NotificationCount;

            if (notificationCount != null)
            {
                Toolbar toolbar = FindToolBar();

                BadgeDrawerArrowDrawable badgeDrawable = ReplaceToBadgeDrawableIfPossible(toolbar);

                if (badgeDrawable != null)
                {
                    // The current value is set first, so the badge is right before any
                    // notification arrives; setting an equal count later causes no redraw.
                    badgeDrawable.BadgeCount = notificationCount.Value;
                    _notificationCountSubscription = notificationCount.Subscribe(OnNotificationCountChanged);
                }
            }
        }

        /// <summary>
        /// Returns the toolbar's badge drawable, installing one if needed. It returns null when
        /// there is no toolbar or the icon is not a DrawerArrowDrawable, and returns the icon
        /// itself if it is already a badge. Otherwise it installs a new badge that copies the old
        /// icon's progress (its hamburger-to-arrow state) and color.
        /// </summary>
        private BadgeDrawerArrowDrawable ReplaceToBadgeDrawableIfPossible(Toolbar toolbar)
        {
            DrawerArrowDrawable drawerArrowDrawable = toolbar?.NavigationIcon as DrawerArrowDrawable;

            if (drawerArrowDrawable == null)
            {
                return null;
            }

            if (drawerArrowDrawable is BadgeDrawerArrowDrawable badgeDrawable)
            {
                return badgeDrawable;
            }

            badgeDrawable = new BadgeDrawerArrowDrawable(this.Context)
            {
                Progress = drawerArrowDrawable.Progress,
                Color = drawerArrowDrawable.Color
            };
            toolbar.NavigationIcon = badgeDrawable;
            return badgeDrawable;
        }

        private void OnNotificationCountChanged(int count)
        {
            if (_disposed)
            {
                return;
            }

            Toolbar toolbar = FindToolBar();
            // The toolbar and badge are resolved again on each change rather than kept, and the
            // badge is reinstalled if the icon is no longer one.
            BadgeDrawerArrowDrawable badgeDrawable = ReplaceToBadgeDrawableIfPossible(toolbar);

            if (badgeDrawable != null)
            {
                badgeDrawable.BadgeCount = count;
            }
        }

        /// <summary>
        /// ネイティブユーザーインターフェースのツールバーを見つけて返す
        /// Android では、ツールバーを取得するのにちょっと一手間必要
        /// </summary>
        protected Toolbar FindToolBar()
        {
            // Null when Context is not an Activity or the activity has no view with this id.
            var activity = this.Context as Android.App.Activity;
            return activity?.FindViewById<Toolbar>(Resource.Id.toolbar);
        }

        protected TabLayout FindTabLayout()
        {
            var activity = this.Context as Android.App.Activity;
            // Same lookup as FindToolBar, for the tab strip; null under the same conditions.
            return activity?.FindViewById<TabLayout>(Resource.Id.sliding_tabs);
        }


        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Set first, so the subscription callback and toolbar updates stop as soon as disposal
            // starts.
            _disposed = true;

            if (disposing)
            {
                // The subscription is released only on explicit disposal, not from the finalizer.
                _notificationCountSubscription?.Dispose();
                _notificationCountSubscription = null;
            }

            base.Dispose(disposing);
        }

        ~CustomNavigationPageRenderer()
        {
            Dispose(false);
        }
    }

    /// <summary>
    /// Drawer-arrow icon that draws a filled circle with a white outline near its top-right corner
    /// whenever BadgeCount is above zero; the number itself is not drawn.
    /// </summary>
    public class BadgeDrawerArrowDrawable : DrawerArrowDrawable
    {
        private bool _disposed { get; set; } = false;

        /// <summary>
        /// Badge radius as a share of the icon's width.
        /// </summary>
        private const float SizeFactor = 0.3f;
        /// <summary>
        /// Read once, when the type is first used, from the application's resources. The key must
        /// exist and hold a ColorReference, or type initialization fails.
        /// </summary>
        private static readonly Android.Graphics.Color BadgeColor = ((ColorReference)Xamarin.Forms.Application.Current.Resources["ColorBadgeNewArrivalBackground"]).Color.ToAndroid();
        private static readonly Android.Graphics.Color BadgeStrokeColor = Android.Graphics.Color.White;

        private Android.Graphics.Paint _badgePaint;
        private Android.Graphics.Paint _badgeStorokePaint;
        private int _badgeCount;

        public int BadgeCount
        {
            get => _badgeCount;
            set
            {
                // Redraws only when the count actually changes.
                if (_badgeCount != value)
                {
                    _badgeCount = value;
                    InvalidateSelf();
                }
            }
        }

        public BadgeDrawerArrowDrawable(Context context) : base(context)
        {
            _badgePaint = new Android.Graphics.Paint()
            {
                Color = BadgeColor,
                AntiAlias = true
            };
            _badgePaint.SetStyle(Android.Graphics.Paint.Style.Fill);

            // The outline width is 1 converted from device-independent units to pixels.
            _badgeStorokePaint = new Android.Graphics.Paint()
            {
                Color = BadgeStrokeColor,
                AntiAlias = true,
                StrokeWidth = context.ToPixels(1)
            };
            _badgeStorokePaint.SetStyle(Android.Graphics.Paint.Style.Stroke);
        }

        public override void Draw(Android.Graphics.Canvas canvas)
        {
            base.Draw(canvas);

            // A zero or negative count draws only the arrow.
            if (_badgeCount > 0)
            {
                // Example: with 48×48 bounds the center is (40.8, 7.2) and the radius is 14.4, so
                // the circle extends beyond the top and right edges of the bounds.
                float cx = Bounds.Width() * (1 - 0.15f);
                float cy = Bounds.Height() * 0.15f;
                // The fill is drawn first, then the stroke with the same center and radius, so the
                // white ring sits on top.
                canvas.DrawCircle(cx, cy, SizeFactor * Bounds.Width(), _badgePaint);
                canvas.DrawCircle(cx, cy, SizeFactor * Bounds.Width(), _badgeStorokePaint);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            if (disposing)
            {
                // The paints are released only on explicit disposal.
                _badgePaint?.Dispose();
                _badgeStorokePaint?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
