/*
 * Singleton that forwards HTML-to-text conversion to the IHtmlUtil resolved from the Unity
 * container each time it is called.
 */
namespace BelriVo.Core.Datastore
{
    using BelriVo.Core.Data.Models;
    using BelriVo.Core.Dependency;
    using Unity;

    internal class HtmlUtilityProxy : IHtmlUtilityProxy
    {
        public string ConvertHtmlToPlainText(string html)
        {
            return DependencyManager.Instance.Container.Resolve<IHtmlUtil>().ConvertHtmlToPlainText(html);
        }

        public static HtmlUtilityProxy Instance { get; } = new HtmlUtilityProxy();
    }
}
