namespace BelriVo.Core.Common.OAuth2
{
    public class OAuth2UserInfoResponse
    {
    }
}
