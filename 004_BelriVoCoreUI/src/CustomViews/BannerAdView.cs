/*
 * A view type with no members beyond an empty constructor.
 */
using Xamarin.Forms;


namespace BelriVo.Core.UI.CustomViews
{
    public class BannerAdView : View
    {
        public BannerAdView()
        {
        }
    }
}
