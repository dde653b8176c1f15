using BelriVo.Core.Droid.Content;

namespace DRARINIX.Common.Droid.Content
{
    public interface IActivityWrapper : IContextWrapper
    {
        Android.App.FragmentManager FragmentManager { get; }
    }
}
