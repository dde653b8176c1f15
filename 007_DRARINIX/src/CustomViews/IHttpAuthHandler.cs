/*
 * HTTP authentication for Host, continued by passing a user id and password to Proceed.
 */
namespace DRARINIX.CustomViews
{
    public interface IHttpAuthHandler
    {
        string Host { get; }
        void Proceed(string userId, string password);
    }
}
