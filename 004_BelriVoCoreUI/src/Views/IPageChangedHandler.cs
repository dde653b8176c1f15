/*
 * Declares callbacks for a page appearing and disappearing.
 */
namespace BelriVo.Core.UI.Views
{
    public interface IPageChangedHandler
    {
        void OnPageAppeared();

        void OnPageDisappeared();
    }
}
