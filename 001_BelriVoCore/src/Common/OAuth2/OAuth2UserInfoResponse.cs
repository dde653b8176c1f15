namespace BelriVo.Core.Common.OAuth2
{
    public class OAuth2UserInfoResponse
    {
        public OAuth2UserInfo UserInfo { get; set; }
    }

    /// <summary>
    /// The signed-in user as the provider's user-info endpoint reports it.
    /// </summary>
    public class OAuth2UserInfo
    {
        public string Email { get; set; }
    }
}
