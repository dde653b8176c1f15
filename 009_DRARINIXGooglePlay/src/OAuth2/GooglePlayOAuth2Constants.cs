namespace DRARINIX.GooglePlay.OAuth2
{
	public static class GooglePlayOAuth2Constants
	{
		public const string GoogleDriveOAuthClientId = "YOUR_GOOGLE_OAUTH_CLIENT_ID.apps.googleusercontent.com";
		public const string GoogleDriveOAuthRedirectScheme = "com.drarinix.android.elralio";
		public const string GoogleDriveOauthRedirectPath = "/oauth2redirect";
		public const string GoogleDriveOauthRedirectUri = GoogleDriveOAuthRedirectScheme + ":" + GoogleDriveOauthRedirectPath;
	}
}
