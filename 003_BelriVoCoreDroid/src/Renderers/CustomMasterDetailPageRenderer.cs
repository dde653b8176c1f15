/*
 * Extends the AppCompat master-detail renderer on Android so that a click on the master pane's
 * layout closes the drawer, and adds control of the drawer lock. For each new element it runs the
 * master content scroll handling and then hooks a click on the master layout, which it reaches by
 * reflection on a non-public base-class field. A disposed flag turns later element changes and
 * repeated disposal into no-ops. The composite disposable is released only when disposing is true.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android.AppCompat;
using Reactive.Bindings;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using BelriVo.Core.UI;
using BelriVo.Core.Droid;
using BelriVo.Core.Logging;
using Android.Views;
using System.Reflection;
using AndroidX.DrawerLayout.Widget;
namespace BelriVo.Core.Droid.Renderers
{
    public partial class CustomMasterDetailPageRenderer : MasterDetailPageRenderer
    {
        /// <summary>
        /// Set once by Dispose; checked so that element changes and repeated disposal after that
        /// point do nothing.
        /// </summary>
        private bool _disposed { get; set; } = false;
        private const string LogTag = nameof(CustomMasterDetailPageRenderer);

        public CustomMasterDetailPageRenderer(Context context) : base(context)
        {
        }

        CompositeDisposable _disposable = new CompositeDisposable();

        [System.Security.SecuritySafeCritical]
        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            // After disposal, element changes are ignored, so no handlers are attached to a
            // disposed renderer.
            if (_disposed)
            {
                return;
            }

            base.OnElementChanged(oldElement, newElement);

            // If newElement is null or not a MasterDetailPage, page is null and the click handler
            // below does nothing.
            var masterDetailPage = newElement as MasterDetailPage;
            HandleContentScrollOfMaster(masterDetailPage);
            HandleTouchOutsideOfMaster(masterDetailPage);
        }

        [System.Security.SecuritySafeCritical]
        private void HandleTouchOutsideOfMaster(Xamarin.Forms.MasterDetailPage page)
        {
            ViewGroup masterLayout = ObtainMasterLayout();

            if (masterLayout == null)
            {
                return;
            }

            // The lambda captures the page passed in; setting IsPresented to false closes that
            // page's drawer.
            masterLayout.Click += (sender, e) =>
            {
                if (page != null)
                {
                    page.IsPresented = false;
                }
            };
        }

        private ViewGroup ObtainMasterLayout()
        {
            // Reads the non-public instance field _masterLayout on the base type of the runtime
            // type. If the field is absent or its value is not a ViewGroup, null is returned and
            // no click handling is set up.
            FieldInfo layoutFieldInfo = this.GetType().BaseType?.GetField("_masterLayout", BindingFlags.Instance | BindingFlags.NonPublic);
            return layoutFieldInfo?.GetValue(this) as ViewGroup;
        }

        [System.Security.SecuritySafeCritical]
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Set before the base disposal, so re-entrant or later calls, including the
            // finalizer's, return at once.
            _disposed = true;

            base.Dispose(disposing);

            if (disposing)
            {
                // Only on explicit disposal; when called from the finalizer, other managed objects
                // may already have been finalized.
                _disposable?.Dispose();
            }
        }

        ~CustomMasterDetailPageRenderer()
        {
            Dispose(false);
        }

        private void OnTouchScrollingChanged(bool scrolling)
        {
            Logging.Logging.DebugR(LogTag, "IsTouchScrolling = " + scrolling.ToString(), null);
            // While touch scrolling is in progress the drawer is locked open, so the gesture
            // cannot close it; afterwards the lock is released.
            if (scrolling)
            {
                this.SetDrawerLockMode(DrawerLayout.LockModeLockedOpen);
            }
            else
            {
                this.SetDrawerLockMode(DrawerLayout.LockModeUnlocked);
            }
        }
    }
}
