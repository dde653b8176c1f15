/*
 * Replaces the carousel plugin's renderer for CustomCarouselView. It keeps one offscreen page on
 * each side, runs ScrollCompletedCommand when a scroll comes to rest, and supplies a page adapter
 * that recycles page renderers. CachedPageAdapter queues the renderer of each destroyed page with
 * its binding cleared. When a page is needed, it reuses a queued renderer, rebound to the item at
 * the requested position, before falling back to the base adapter to build a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using AndroidX.ViewPager.Widget;
using CarouselView.FormsPlugin.Abstractions;
using BelriVo.Core.Droid.CarouselView.FormsPlugin.Android;
using BelriVo.Core.UI.CustomViews;
using Xamarin.Forms.Platform.Android;
using Tag = CarouselView.FormsPlugin.Android.Tag;
using BelriVo.Core.UI.Extensions;
using Device = Xamarin.Forms.Device;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomCarouselView), typeof(BelriVo.Core.Droid.Renderers.CustomCarouselViewRenderer))]

namespace BelriVo.Core.Droid.Renderers
{
    public class CustomCarouselViewRenderer : CarouselViewRenderer
    {
        private int _previousScrollState;
        private const string LogTag = nameof(CustomCarouselViewRenderer);

        public CustomCarouselViewRenderer(Context context) : base(context)
        {
        }

        protected override void InitViewPager(ViewPager initViewPager)
        {
            initViewPager.OffscreenPageLimit = 1;
        }

        [System.Security.SecuritySafeCritical]
        protected override void OnPageScrollStateChanged(object sender, ViewPager.PageScrollStateChangedEventArgs e)
        {
            if(_disposed)
                return;

            // ViewPager reports idle as 0, so the command fires on a change from dragging or
            // settling to idle. For example, states 1, 2, 0 fire it once, while a repeated 0 does
            // not; it runs only when CanExecute(null) returns true.
            if (_previousScrollState != 0 && e.State == ViewPager.ScrollStateIdle
                && Element is CustomCarouselView customCarouselView)
            {
                if (customCarouselView.ScrollCompletedCommand?.CanExecute(null) == true)
                    customCarouselView.ScrollCompletedCommand.Execute(null);
            }

            // The state is recorded after the check so the next call compares against it.
            _previousScrollState = e.State;
        }
        
        protected override PagerAdapter CreateAdapter()
        {
            return new CachedPageAdapter(Element);
        }
    }

    internal class CachedPageAdapter : CarouselViewRenderer.PageAdapter
    {
        private bool _disposed;
        private readonly Queue<VisualElementRenderer<Xamarin.Forms.View>> _rendererCache 
            = new Queue<VisualElementRenderer<Xamarin.Forms.View>>();
        
        public CachedPageAdapter(CarouselViewControl element) : base(element)
        {
        }

        public override Java.Lang.Object InstantiateItem(Android.Views.ViewGroup container, int position)
        {
            // キャッシュされたViewがあれば、なければ生成して返却
            if (_rendererCache.Any())
            {
                // With a null Source, the recycled page gets a null binding context.
                var source = Source?.ElementAt(position);
                var viewposition = _rendererCache.Dequeue();
                viewposition.Element.BindingContext = source;
                // A fresh Tag carries the new binding context, replacing the one cleared in
                // DestroyItem.
                viewposition.Tag = new Tag() { BindingContext = source };

                container.AddView(viewposition);
                return viewposition;
            }
            return base.InstantiateItem(container, position);
        }

        public override void DestroyItem(Android.Views.ViewGroup container, int position, Java.Lang.Object @object)
        {
            base.DestroyItem(container, position, @object);

            // 破棄されたViewはキャッシュしておく
            if (@object is VisualElementRenderer<Xamarin.Forms.View> renderer)
            {
                // Clearing the binding context and tag keeps a cached renderer from holding its
                // old item until it is reused.
                renderer.Element.BindingContext = null;
                renderer.Tag = null;
                _rendererCache.Enqueue(renderer);
            }
        }
        
        protected override void Dispose(bool disposing)
        {
            // Cached renderers are disposed once, and only on an explicit dispose; the base
            // dispose always runs.
            if (disposing && !_disposed)
            {
                foreach (var renderer in _rendererCache)
                    renderer.Dispose();
                
                _rendererCache.Clear();

                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
