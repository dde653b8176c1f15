/*
 * Holds the identifier string used for the Google Drive OAuth2 service.
 */
namespace DRARINIX.OAuth2
{
    public static class DrarinixOAuth2ServiceConstants
    {
        public const string GoogleDrive = "google_drive";
    }
}
