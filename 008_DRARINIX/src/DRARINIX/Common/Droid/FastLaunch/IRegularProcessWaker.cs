namespace DRARINIX.Common.Droid.FastLaunch
{
    public interface IRegularProcessWaker
    {
        void ResetScheduleIfNeeded();
    }
}
