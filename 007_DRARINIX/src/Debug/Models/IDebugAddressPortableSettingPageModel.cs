/*
 * Debug page model with fixed production and development URLs for registration, my page and
 * re-provisioning, reactive current URLs, selected indexes, and UpdateSelection.
 */
using Reactive.Bindings;

namespace DRARINIX.Debug.Models
{
    public interface IDebugAddressPortableSettingPageModel
    {
        string ProdRegistrationUrl { get; }
        string ProdMyPageUrl { get; }
        string ProdReProvUrl { get; }
        string DevRegistrationUrl { get; }
        string DevMyPageUrl { get; }
        string DevReProvUrl { get; }
        ReactiveProperty<string> RegistrationUrl { get; }
        ReactiveProperty<string> MyPageUrl { get; }
        ReactiveProperty<string> ReProvUrl { get; }
        ReactiveProperty<int> RegistrationUrlSelectedIndex { get; }
        ReactiveProperty<int> MyPageUrlSelectedIndex { get; }
        ReactiveProperty<int> ReProvUrlSelectedIndex { get; }
        void UpdateSelection();
    }
}
