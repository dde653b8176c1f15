namespace DRARINIX.Common.Droid.FastLaunch
{
    public interface IRegularProcessWakerHelper
    {
        void Schedule();
    }
}
