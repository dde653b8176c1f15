// Stand-in for Xamarin.Auth (AccountStore): not the real library; accounts per service kept in the app's
// "Xamarin.Social.Accounts" file (JSON, not encrypted) in the app's FilesDir, the data folder ($DRARINIX_DATA,
// else ~/.drarinix), where the app's local storage also is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Xamarin.Auth
{
    public class AccountStore
    {
        const string FileName = "Xamarin.Social.Accounts";
        static readonly object Gate = new object();

        readonly string _path;

        protected AccountStore(string path)
        {
            _path = path;
        }

        public static AccountStore Create()
        {
            var folder = Environment.GetEnvironmentVariable("DRARINIX_DATA");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".drarinix");
            Directory.CreateDirectory(folder);
            return new AccountStore(Path.Combine(folder, FileName));
        }

        public virtual IEnumerable<Account> FindAccountsForService(string serviceId)
        {
            lock (Gate)
            {
                return Load().TryGetValue(serviceId, out var list)
                    ? list.Select(a => new Account(a.Username, a.Properties)).ToList()
                    : new List<Account>();
            }
        }

        public virtual void Save(Account account, string serviceId)
        {
            lock (Gate)
            {
                var all = Load();
                if (!all.TryGetValue(serviceId, out var list))
                    all[serviceId] = list = new List<Entry>();
                list.RemoveAll(a => a.Username == account.Username);
                list.Add(new Entry { Username = account.Username, Properties = new Dictionary<string, string>(account.Properties) });
                File.WriteAllText(_path, JsonSerializer.Serialize(all));
            }
        }

        // A missing file holds no accounts; an unreadable one throws, as a broken key store does.
        Dictionary<string, List<Entry>> Load()
        {
            if (!File.Exists(_path))
                return new Dictionary<string, List<Entry>>();
            return JsonSerializer.Deserialize<Dictionary<string, List<Entry>>>(File.ReadAllText(_path));
        }

        class Entry
        {
            public string Username { get; set; }
            public Dictionary<string, string> Properties { get; set; }
        }
    }
}
