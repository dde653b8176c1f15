namespace BelriVo.Core.Common.OAuth2
{
    public class OAuth2LoginResponse
    {
        public OAuth2LoginResponse(OAuth2ResponseCode resultCode, string errorMessage, Xamarin.Auth.Account oAuth2Account)
        {
            ResultCode = resultCode;
            ErrorMessage = errorMessage;
            OAuth2Account = oAuth2Account;
        }

        public OAuth2ResponseCode ResultCode { get; }

        public string ErrorMessage { get; }

        public Xamarin.Auth.Account OAuth2Account { get; }
    }
}
