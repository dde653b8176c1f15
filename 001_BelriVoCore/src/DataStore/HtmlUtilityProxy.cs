/*
 * Converts HTML to plain text by handing the call to whatever IHtmlUtil the shared Unity container
 * resolves.
 */
using BelriVo.Core.Data.Models;
using BelriVo.Core.Dependency;
using Unity;
namespace BelriVo.Core.Datastore
{
    class HtmlUtilityProxy : IHtmlUtilityProxy
    {
        public static HtmlUtilityProxy Instance { get; } = new HtmlUtilityProxy();

        public string ConvertHtmlToPlainText(string html)
        {
            // Resolving happens on every call, so DependencyManager must already be initialized or
            // Container throws InvalidOperationException.
            return DependencyManager
                .Instance
                .Container
                .Resolve<IHtmlUtil>()
                .ConvertHtmlToPlainText(html);
        }
    }
}
