// Stand-in for Xamarin.Auth (Account): not the real library; a user name with its string properties (tokens, keys).
using System.Collections.Generic;

namespace Xamarin.Auth
{
    public class Account
    {
        public Account() : this("", null) { }

        public Account(string username, IDictionary<string, string> properties = null)
        {
            Username = username;
            Properties = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
        }

        public virtual string Username { get; set; }

        public virtual Dictionary<string, string> Properties { get; private set; }
    }
}
