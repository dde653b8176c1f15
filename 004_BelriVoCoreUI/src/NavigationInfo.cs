/*
 * Holds a page path and optional Prism navigation parameters, which default to null. GetNextPage
 * returns one of these to describe the next page.
 */
using Prism.Navigation;

namespace BelriVo.Core.UI
{
    public struct NavigationInfo
    {
        public string PagePath { get; set; }
        public NavigationParameters Params { get; set; }

        public NavigationInfo(string pagePath, NavigationParameters parameters = null)
        {
            this.PagePath = pagePath;
            this.Params = parameters;
        }
    }
}
