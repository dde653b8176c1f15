/*
 * Holds registration, my-page and re-provisioning URLs, each read through a property and written
 * through its own setter.
 */
namespace DRARINIX.Settings
{
    public interface IAddressPortabilitySetting
    {
        string RegistrationUrl { get; }
        string MyPageUrl { get; }

        string ReProvUrl { get; }

        void SetRegistrationUrl(string url);
        void SetMyPageUrl(string url);

        void SetReProvUrl(string url);
    }
}
