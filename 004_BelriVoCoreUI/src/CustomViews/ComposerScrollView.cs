/*
 * A ScrollView subclass that adds no behavior; ComposerEntry's ancestor check accepts it.
 */
using Xamarin.Forms;

namespace BelriVo.Core.UI.CustomViews
{
    public class ComposerScrollView : ScrollView
    {
        public ComposerScrollView()
        {
        }
    }
}
