// Stand-in for Prism (Prism.Forms, Prism.Behaviors): not the real library; behaviors put on the pages the navigation service creates.
using Prism.Common;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public interface IPageBehaviorFactory
    {
        void ApplyPageBehaviors(Page page);
    }

    public class PageBehaviorFactory : IPageBehaviorFactory
    {
        public virtual void ApplyPageBehaviors(Page page)
        {
            if (page is NavigationPage navigationPage)
            {
                navigationPage.Behaviors.Add(new NavigationPageSystemGoBackBehavior());
            }
        }
    }

    /// <summary>When the device's back button pops a page, its view model is told as if GoBackAsync had run.</summary>
    public class NavigationPageSystemGoBackBehavior : Behavior<NavigationPage>
    {
        protected override void OnAttachedTo(NavigationPage bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.Popped += OnPopped;
        }

        protected override void OnDetachingFrom(NavigationPage bindable)
        {
            bindable.Popped -= OnPopped;
            base.OnDetachingFrom(bindable);
        }

        private static void OnPopped(object sender, NavigationEventArgs e)
        {
            if (!PageNavigationService.IsNavigating)
            {
                PageNavigationService.OnSystemGoBack(e.Page, ((NavigationPage)sender).CurrentPage);
            }
        }
    }
}
