/*
 * Closes the current page by finishing the activity tracked by the CurrentActivity plugin, and
 * does nothing when none is tracked.
 */
using BelriVo.Core.UI.Utility;
using Plugin.CurrentActivity;

namespace BelriVo.Core.Droid.Utility
{
    public class CurrentPageCloser_Android : ICurrentPageCloser
    {
        public void CloseCurrentPage()
        {
            CrossCurrentActivity.Current.Activity?.Finish();
        }
    }
}
