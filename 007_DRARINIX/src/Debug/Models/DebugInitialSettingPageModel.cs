using Reactive.Bindings;
using Xamarin.Essentials;
using DRARINIX.Dependency;
using DRARINIX.ImapProvisioning;

namespace DRARINIX.Debug.Models
{
    /// <summary>
    /// The values are read once when the model is built and do not refresh while the page is open.
    /// </summary>
    public class DebugInitialSettingPageModel : IDebugInitialSettingPageModel
    {
        /// <summary>
        /// It is displayed on the debug screen 初期設定.
        /// </summary>
        public ReactiveProperty<string> PackageName { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// It is displayed on the debug screen 初期設定.
        /// </summary>
        public ReactiveProperty<string> VersionName { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// It is displayed on the debug screen 初期設定.
        /// </summary>
        public ReactiveProperty<string> VersionCode { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// It is displayed on the debug screen 初期設定.
        /// </summary>
        public ReactiveProperty<string> UserAgent { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// Constructor Gets the data displayed on the debug screen 初期設定.
        /// </summary>
        public DebugInitialSettingPageModel()
        {
            PackageName.Value = AppInfo.PackageName;
            VersionName.Value = AppInfo.VersionString;
            // VersionCode is filled from the build string, matching the Android name for the build
            // number.
            VersionCode.Value = AppInfo.BuildString;
            // The user agent comes from the current server configuration rather than the platform,
            // so it shows what requests send.
            UserAgent.Value = ServerConfiguration.Current.UserAgent;
        }
    }
}
