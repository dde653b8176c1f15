/*
 * Immutable host, user name and password triple for HTTP authentication; the constructor stores
 * its arguments as given, null included.
 */
namespace DRARINIX.ImapProvisioning
{
    public class HttpAuthInfo
    {
        public string Host { get; }
        public string UserName { get; }
        public string Password { get; }

        public HttpAuthInfo(string host, string userName, string password)
        {
            Host = host;
            UserName = userName;
            Password = password;
        }
    }
}
