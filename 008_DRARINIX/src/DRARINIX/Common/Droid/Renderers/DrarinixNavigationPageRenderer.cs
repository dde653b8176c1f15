/*
 * Renders the Xamarin.Forms NavigationPage on Android and fills the toolbar with its own inflated
 * container: labeled action buttons, plus an overflow button that opens a list popup for Secondary
 * items. Rebuilding is never done directly. Element changes, CurrentPage changes, Appearing,
 * configuration changes and selection-mode changes each register this renderer as a global-layout
 * listener on the toolbar. On the next layout pass the listener removes itself, waits 50 ms and
 * rebuilds. Selection-mode subscriptions live in a CompositeDisposable that is replaced on each
 * page change, and the _disposed flag stops async continuations from working on a disposed
 * renderer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Droid.Renderers;
using BelriVo.Core.Resources;
using BelriVo.Core.UI.Effects;
using BelriVo.Core.UI.Models;
using BelriVo.Core.UI;
using DRARINIX.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DRARINIX.Dependency;
using DRARINIX;
using DRARINIX.CustomViews;
using ResourcesCore = BelriVo.Core.UI.Resources;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using App = Android.App;
using BelriVo.Core.Common.Extensions;
using Android.Text.Method;
using BelriVo.Core.UI.Resources;

[assembly: ExportRenderer(typeof(NavigationPage), typeof(DRARINIX.Common.Droid.Renderers.DrarinixNavigationPageRenderer))]

namespace DRARINIX.Common.Droid.Renderers
{
    public partial class DrarinixNavigationPageRenderer : CustomNavigationPageRenderer, Android.Views.ViewTreeObserver.IOnGlobalLayoutListener, Android.Widget.AdapterView.IOnItemClickListener
    {
        const string LogTag = nameof(DrarinixNavigationPageRenderer);
        /// <summary>
        /// Holds the selection-mode subscriptions for the current page; it is replaced on every
        /// element or CurrentPage change and released in Dispose.
        /// </summary>
        private CompositeDisposable _disposable;
        /// <summary>
        /// A new popup is created on each overflow click; this field keeps only the latest one, so
        /// it can be dismissed on item click or configuration change.
        /// </summary>
        private AndroidX.AppCompat.Widget.ListPopupWindow OverflowPopupWindow;
        private bool _disposed { get; set; } = false;

        public DrarinixNavigationPageRenderer(Context context) : base(context)
        {
        }

        [System.Obsolete]
        public DrarinixNavigationPageRenderer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
        protected override async void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            if (_disposed) return;
            base.OnElementChanged(e);
            _disposable?.Dispose();
            _disposable = new CompositeDisposable();
            // Removed again in OnGlobalLayout, so only the first Appearing after an element change
            // triggers a rebuild.
            CurrentPage.Appearing += ElementChangedAppearingEvent;
            //遷移後に描画
            //XFのAppearing付帯ではおそすぎるためDelayを指定。
            //KeyboardHelper.OnShown（）でポップアップメニューを閉じているため
            //これ以前にLayoutを操作するとポップアップメニューが表示されない。
            //200msだと致命的だったため、KeyboardHelper先に遅延を追加
            await Task.Delay(50);
            // The renderer may be disposed during the delay, so the flag is checked again.
            if (_disposed) return;

            SetupChildPageIfNeeded();
            WatchGlobalLayout();
            WatchSelectionModeChanged(CurrentPage);
        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_disposed) return;
            base.OnElementPropertyChanged(sender, e);
            //Toolbar処理を再構築するにはCurrentPageの変更を検知する必要（※）が
            //あるのと、CurrentPageが変わっている間はToolbarItemにアクセスしては
            //いけないため。
            //※ CurrentPage検知しないとToolbarItemが取得できない場面が出てくるから
            if (e?.PropertyName == "CurrentPage")
            {
                // Old subscriptions are disposed before subscribing to the new page, so a page
                // that is no longer shown cannot trigger rebuilds.
                _disposable?.Dispose();
                _disposable = new CompositeDisposable();
                SetupChildPageIfNeeded();
                WatchGlobalLayout();
                WatchSelectionModeChanged(CurrentPage);
            }
        }
        protected override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            // The popup is anchored to a button in the old layout, so it is closed before the
            // toolbar is rebuilt.
            OverflowPopupWindow?.Dismiss();
            WatchGlobalLayout();
            WatchSelectionModeChanged(CurrentChildPage);
        }
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            // Set before anything else, so a second call, for example from the finalizer after an
            // explicit Dispose, returns at once.
            _disposed = true;
            if (disposing)
            {
                _disposable?.Dispose();
                _disposable = null;
            }

            base.Dispose(disposing);
        }

        ~DrarinixNavigationPageRenderer()
        {
            // Passes false, so the finalizer leaves _disposable untouched.
            Dispose(false);
        }

        private void ElementChangedAppearingEvent(object sender, EventArgs _)
        {
            WatchGlobalLayout();
            WatchSelectionModeChanged(CurrentPage);
        }

        private void WatchSelectionModeChanged(Xamarin.Forms.Page page)
        {
            // Subscribes only when the BindingContext implements IMultipleSelection and
            // IsDisposed() returns false; each change of IsSelectionMode schedules another toolbar
            // rebuild.
            if ((page?.BindingContext as IMultipleSelection)?.IsDisposed() == false)
            {
                (page.BindingContext as IMultipleSelection).IsSelectionMode
                    .ToReactiveProperty()
                    .Subscribe(_ =>
                    {
                        //描画のためのイベントを再度無理やり呼ぶ
                        WatchGlobalLayout();
                    })
                    .AddTo(_disposable);
            }
        }

        private void WatchGlobalLayout()
        {
            if (_disposed) return;
            // Only registers the listener; the rebuild runs on the toolbar's next layout pass, not
            // here.
            FindToolBar()?.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }
        async void Android.Views.ViewTreeObserver.IOnGlobalLayoutListener.OnGlobalLayout()
        {
            if (_disposed) return;

            var toolbar = FindToolBar();
            // The listener is removed only while the observer is alive, since removing it from a
            // dead ViewTreeObserver throws.
            if (toolbar != null && toolbar.ViewTreeObserver.IsAlive)
            {
                toolbar.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
            }
            CurrentPage.Appearing -= ElementChangedAppearingEvent;
            //遷移後に描画
            //XFのAppearing付帯ではおそすぎるためDelayを指定。
            //KeyboardHelper.OnShown（）でポップアップメニューを閉じているため
            //これ以前にLayoutを操作するとポップアップメニューが表示されない。
            //200msだと致命的だったため、KeyboardHelper先に遅延を追加
            await Task.Delay(50);
            // No flag check is needed after this delay, because SetupLabeledToolbarActionButton
            // checks _disposed itself.
            SetupLabeledToolbarActionButton();
        }

        //Toolbarを構築する
        //特にファイルブラウザのToolbar描画に時間かかるため待ってからSetupを開始する
        //そのためイベント登録とは別処理として時間かかるSetupは分ける
        private void SetupLabeledToolbarActionButton()
        {
            if (_disposed) return;

            var toolbar = FindToolBar();
            if (toolbar == null) return;

            // Inflated without attaching, so the old toolbar content stays in place until the new
            // container is complete.
            var container = (ViewGroup)LayoutInflater.From(Context).Inflate(Resource.Layout.toolbar_inner_layout, toolbar, false);


            var page = CurrentChildPage ?? CurrentPage;
            // With no page, the method returns before changing the toolbar, so the previous
            // buttons remain.
            if (page == null) return;


            var actionToolbarItems = GetActionToolbarItems(page).ToList();

            var overflowToolbarItems = GetOverflowToolbarItems(page).ToList();



            var appmenuCount = actionToolbarItems.Count();
            var overflowCount = overflowToolbarItems.Any() == true ? 1 : 0;
            // The overflow button counts as one slot. Example: 3 action items plus an overflow
            // gives 4, which is over 3, so the layout is condensed; 3 action items without
            // overflow are not.
            var isCondense = appmenuCount + overflowCount > 3;
            foreach (var item in actionToolbarItems)
            {
                if (item == null) continue;
                //IconやTextがBindできるかの対応をしていないため生のNullを許容して良い
                var button = CreateActionButton(container, item.Icon, item.Text, isCondense);
                // CanExecute is checked at click time, so a command that has become disabled is
                // skipped without rebuilding.
                button.Click += (sender, e) =>
                {
                    //生のNull可
                    if (item.Command != null && item.Command.CanExecute(item.CommandParameter))
                    {
                        item.Command.Execute(item.CommandParameter);
                    }
                };
                container.AddView(button);
            }

            if (overflowToolbarItems.Any())
            {
                //3つ以外に別で「･･･」をくっつける前提として
                var button = CreateActionButton(container, new FileImageSource()
                {
                    File = "ic_action_overflow"
                }, ResourcesCore.AppResources.MoreOverflow, isCondense);

                // Labels follow the Priority order of GetOverflowToolbarItems; OnItemClick relies
                // on that same order to turn a list position back into an item.
                var adapter = new ArrayAdapter<string>(Context, Resource.Layout.overflow_list_item, Resource.Id.overflow_list_item_text, overflowToolbarItems.Select(arg => arg.Text).ToArray());
                button.Click += (sender, e) =>
                {
                    OverflowPopupWindow = new AndroidX.AppCompat.Widget.ListPopupWindow(Context);
                    OverflowPopupWindow.SetAdapter(adapter);
                    // Sets the popup content width to 192 dp, converted to pixels for the current
                    // display density.
                    OverflowPopupWindow.SetContentWidth((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 192, Context.Resources.DisplayMetrics));
                    OverflowPopupWindow.SetOnItemClickListener(this);
                    OverflowPopupWindow.AnchorView = button;
                    OverflowPopupWindow.Modal = true;
                    OverflowPopupWindow.Show();
                };
                container.AddView(button);
            }

            // Any view with the toolbar_inner_layout id is removed before the new container is
            // added.
            var oldView = toolbar.FindViewById<ViewGroup>(Resource.Id.toolbar_inner_layout);
            if (oldView != null)
            {
                toolbar.RemoveView(oldView);
                oldView = null;
            }
            toolbar.AddView(container);
        }

        private Android.Views.View CreateActionButton(ViewGroup parent, FileImageSource icon, string title, bool isCondense)
        {
            var container = LayoutInflater.From(Context).Inflate(Resource.Layout.toolbar_action_button, parent, false);

            // Condensed buttons in portrait get 40 dp, all others 48 dp; the value is converted to
            // pixels and used as the minimum width.
            var width = isCondense && Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait ? 40 : 48;
            container.SetMinimumWidth((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, width, Context.Resources.DisplayMetrics));
            var label = container.FindViewById<TextView>(Resource.Id.action_button_label);

            if (icon != null)
            {
                // The .png extension is removed to get the drawable resource name, for example
                // "ic_x.png" becomes "ic_x". A result of 0 means no such resource, and the
                // layout's own image stays.
                var drawableId = Resources.GetIdentifier(icon.File.Replace(".png", ""), "drawable", Context.PackageName);
                if (drawableId != 0)
                {
                    var actionIcon = container.FindViewById<ImageView>(Resource.Id.action_button_icon);
                    actionIcon?.SetImageResource(drawableId);
                }
            }
            label.Text = title;
            return container;
        }

        void Android.Widget.AdapterView.IOnItemClickListener.OnItemClick(AdapterView parent, Android.Views.View view, int position, long id)
        {
            var page = CurrentChildPage ?? CurrentPage;
            // The overflow items are read again from the page at click time, and the position is
            // checked against their count before use.
            var overflowToolbarItems = GetOverflowToolbarItems(page).ToList();

            if (position < overflowToolbarItems.Count())
            {
                var item = overflowToolbarItems.ElementAt(position);
                //生のNull可
                if (item != null)
                {
                    if (item.Command != null && item.Command.CanExecute(item.CommandParameter))
                    {
                        item.Command.Execute(item.CommandParameter);
                    }
                }
            }

            // The popup is closed whether or not a command ran.
            OverflowPopupWindow?.Dismiss();
        }

        private IOrderedEnumerable<ToolbarItem> GetActionToolbarItems(Page page)
        {
            // Every item except Secondary becomes a visible button; OrderBy is stable, so items
            // with equal Priority keep the order they were declared in.
            return page.ToolbarItems
                .Where(arg => ToolbarItemOrder.Secondary.Equals(arg.Order) == false)
                .OrderBy(arg => arg.Priority);
        }
        private IOrderedEnumerable<ToolbarItem> GetOverflowToolbarItems(Page page)
        {
            return page.ToolbarItems
                .Where(arg => ToolbarItemOrder.Secondary.Equals(arg.Order))
                .OrderBy(arg => arg.Priority);
        }

        private void OnChildPageChanged(object sender, EventArgs e)
        {
            if (_disposed) return;
            WatchGlobalLayout();
            WatchSelectionModeChanged(CurrentChildPage);
        }
    }
}
