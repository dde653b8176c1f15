/*
 * Trigger action that shifts an element along one axis by Offset. It resolves ISystemUtil from the
 * shared container on each invocation. When animations are enabled, it animates over Duration
 * milliseconds with Easing. Otherwise it sets the translation at once. OffsetTriggerExitAction
 * moves the element back to zero.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Triggers
{
    public class OffsetTriggerEnterAction : TriggerAction<VisualElement>
    {
        public enum OffsetOrientation
        {
            Horizontal,
            Vertical,
        }

        public OffsetOrientation Orientation { get; set; }

        public double Offset { get; set; }

        public uint Duration { get; set; } = 200;

        public Easing Easing { get; set; } = Easing.CubicOut;

        protected override void Invoke(VisualElement sender)
        {
            var systemUtil = DependencyManager.Instance.Container.Resolve<ISystemUtil>();
            if (systemUtil.IsAnimationEnabled())
            {
                // TranslateTo sets both axes, so the animated path also resets the other axis to
                // 0, while the direct-set branch below leaves the other axis as it was.
                if (Orientation == OffsetOrientation.Horizontal)
                    sender.TranslateTo(Offset, 0, Duration, Easing);
                else
                    sender.TranslateTo(0, Offset, Duration, Easing);
            }
            else
            {
                if (Orientation == OffsetOrientation.Horizontal)
                    sender.TranslationX = Offset;
                else
                    sender.TranslationY = Offset;
            }
        }
    }
}
