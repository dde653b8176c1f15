/*
 * Draws a 1 dp rounded outline in OutlineColor over Android frames, using a 5 dp corner radius
 * when CornerRadius is left at -1. It also gives each OutlineFrame element a callback,
 * GetLocationInAncestorView, that reports the frame's position in dp. That position is the sum of
 * the offsets of parent views up to the nearest ScrollViewRenderer or non-View parent. The
 * callback is registered again on element change and after every property change.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using CustomViews = BelriVo.Core.UI.CustomViews;
using Point = Xamarin.Forms.Point;

namespace BelriVo.Core.Droid
{
    public class OutlineFrameRenderer : FrameRenderer
    {
        public OutlineFrameRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);

            (e.NewElement as CustomViews.OutlineFrame)?.SetLocationInAncestor(GetLocationInAncestorView);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            (Element as CustomViews.OutlineFrame)?.SetLocationInAncestor(GetLocationInAncestorView);
        }

        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            // ボーダー不要の場合 (OutlineColor or CornerRadius を設定した場合のみ, renderer は使用する)
            if (Element.OutlineColor == Xamarin.Forms.Color.Default ||
                Element.OutlineColor == Xamarin.Forms.Color.Transparent)
            {
                return;
            }

            var radius = Element.CornerRadius;
            // A CornerRadius of -1 means no radius is set, so 5 dp is used instead. For example,
            // at density 2.0 that is 10 px.
            if (Math.Abs(radius - (-1)) < float.Epsilon)
            {
                radius = Android.App.Application.Context.ToPixels(5);
            }
            else
            {
                // This converts to pixels; DrawOutline takes the radius already in pixels.
                radius = Android.App.Application.Context.ToPixels(radius);
            }
            // The outline is drawn over the whole canvas, after the base frame has been drawn.
            DrawOutline(canvas, canvas.Width, canvas.Height, radius);
        }

        private void DrawOutline(Canvas canvas, int width, int height, float cornerRadius)
        {
            using (var paint = new Paint { AntiAlias = true })
            using (var pathOvl = new Path())
            using (var pathDir = Path.Direction.Cw)
            using (var paintStyle = Paint.Style.Stroke)
            using (var rect = new RectF(0, 0, width, height))
            {
                // The corner radius arrives already in pixels.
                var rx = cornerRadius;
                var ry = cornerRadius;

                pathOvl.AddRoundRect(rect, rx, ry, pathDir);

                // A 1 dp stroke, converted to pixels for the current density.
                paint.StrokeWidth = Android.App.Application.Context.ToPixels(1);
                paint.SetStyle(paintStyle);
                paint.Color = Element.OutlineColor.ToAndroid();
                canvas.DrawPath(pathOvl, paint);
            }
        }

        /// <summary>
        /// フレームの祖先からの位置を dp で取得する
        /// </summary>
        /// <remarks>
        /// Frame.Location 相当。Frame.Location だと IsSetLocationInAncestor = true の場合の計算が適当になるので独自に取り直す。
        /// </remarks>
        public Point GetLocationInAncestorView()
        {
            // The walk returns pixels and the two coordinates are converted to dp. For example, 50
            // px at density 2.0 gives 25.
            var pointInAncestorView = GetRelativePositionInAncestor();

            return new Point(
                PxToDp((float)pointInAncestorView.X),
                PxToDp((float)pointInAncestorView.Y)
            );
        }

        private float PxToDp(float px)
        {
            return px / Android.App.Application.Context.Resources.DisplayMetrics.Density;
        }

        // 親をたどって祖先からの絶対位置を取る
        private Point GetRelativePositionInAncestor()
        {
            // The walk starts from this view's own offset in its parent, and GetX and GetY include
            // any translation. Each View parent's offset is then added. A ScrollViewRenderer or
            // non-View parent ends the walk without adding its own offset. For example, a frame at
            // x 20 inside a parent at x 30 inside a ScrollViewRenderer gives 50 px.
            var point = new Point(this.GetX(), this.GetY());
            for (var parent = Parent; parent != null; parent = parent.Parent)
            {
                if (parent is ScrollViewRenderer || !(parent is Android.Views.View))
                {
                    return point;
                }

                // Android.Views.View.GetX/GetY は ViewGroup 内の相対位置であることに注意。
                point.X += ((Android.Views.View)parent).GetX();
                point.Y += ((Android.Views.View)parent).GetY();
            }
            return point;
        }
    }
}
