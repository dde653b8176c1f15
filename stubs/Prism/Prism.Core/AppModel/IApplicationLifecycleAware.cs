// Stand-in for Prism (Prism.Core, Prism.AppModel): not the real library; pages and view models told of the app's sleep and resume.
namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}
