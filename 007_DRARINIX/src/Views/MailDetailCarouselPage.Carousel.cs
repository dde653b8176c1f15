using BelriVo.Core.UI.CustomViews;

namespace DRARINIX.Views
{
    // The carousel and its item-template loader that InitializeComponent (MailDetailCarouselPage.InitializeComponent.cs) builds.
    public partial class MailDetailCarouselPage
    {
        private CustomCarouselView Carousel;

        private sealed class CarouselItemTemplate
        {
            public object[] parentValues;
            public MailDetailCarouselPage root;

            // Each carousel item gets its own view tree (LoadDataTemplate, MailDetailCarouselPage.InitializeComponent.cs).
            public object LoadDataTemplate() => root.LoadDataTemplate();
        }
    }
}
