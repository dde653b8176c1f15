using BelriVo.Core.Dependency;
using Unity;

namespace BelriVo.Core
{
    /// <summary>
    /// Shows a short message through the platform's registered snackbar.
    /// </summary>
    public static class QLMessage
    {
        public static void Show(string text, QuickLittleMessageLength length = QuickLittleMessageLength.SHORT)
        {
            DependencyManager.Instance.Container.Resolve<IQuickLittleMessage>().Show(text, length);
        }
    }
}
