using BelriVo.Core.Error;

namespace BelriVo.Core.Common.OAuth2
{
    public static class OAuth2ResponseCodeExtension
    {
        /// <summary>
        /// Wraps a failed sign-in code as an OAuth2 login error, storing the enum as its integer
        /// value.
        /// </summary>
        public static IErrorData CreateAuthenticateErrorData(this OAuth2ResponseCode code)
        {
            return new BaseErrorData(ErrorType.OAuth2LoginError, ErrorLevel.FATAL, (int)code, null);
        }
    }
}
