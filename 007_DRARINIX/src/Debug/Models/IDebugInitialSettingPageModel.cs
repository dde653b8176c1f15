/*
 * Exposes package name, version name, version code and user agent as bindable string properties
 * for a debug page to show.
 */
using Reactive.Bindings;

namespace DRARINIX.Debug.Models
{
    public interface IDebugInitialSettingPageModel
    {
        ReactiveProperty<string> PackageName { get; }
        ReactiveProperty<string> VersionName { get; }
        ReactiveProperty<string> VersionCode { get; }
        ReactiveProperty<string> UserAgent { get; }
    }
}
