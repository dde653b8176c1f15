/*
 * Declares int-backed section types, MainSection 0 and OtherSection 1, and a reactive notification
 * count.
 */
using Reactive.Bindings;

namespace BelriVo.Core.UI.ViewModels
{
    public enum SectionType : int
    {
        MainSection,
        OtherSection,
    }

    public interface INotificationCountGetter
    {
        ReactiveProperty<int> NotificationCount { get; }
    }
}
