/*
 * Trigger action that returns an element to zero translation on both axes. It animates over
 * Duration with Easing when animations are enabled, and sets both values directly otherwise.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.UI.Utility;
using Unity;
using Xamarin.Forms;

namespace BelriVo.Core.UI.Triggers
{
    public class OffsetTriggerExitAction : TriggerAction<VisualElement>
    {
        public uint Duration { get; set; } = 200;

        public Easing Easing { get; set; } = Easing.CubicOut;

        protected override void Invoke(VisualElement sender)
        {
            var systemUtil = DependencyManager.Instance.Container.Resolve<ISystemUtil>();
            if (systemUtil.IsAnimationEnabled())
            {
                // The returned task is not awaited, so Invoke returns before the animation
                // finishes.
                sender.TranslateTo(0, 0, Duration, Easing);
            }
            else
            {
                sender.TranslationX = 0;
                sender.TranslationY = 0;
            }
        }
    }
}
