// Stand-in for Prism (Prism.Core, Prism.Navigation): not the real library; the key/value parameters handed between pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prism.Forms")]

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New,
        Forward,
        Refresh,
    }

    /// <summary>Keys may repeat; the indexer gives the first value under a key, or null.</summary>
    public class NavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        internal NavigationMode NavigationMode { get; set; } = NavigationMode.New;

        public NavigationParameters()
        {
        }

        /// <summary>Reads a query such as "?a=1&amp;b=2" (the leading '?' is optional).</summary>
        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(at < 0 ? pair : pair.Substring(0, at));
                Add(key, at < 0 ? null : Uri.UnescapeDataString(pair.Substring(at + 1).Replace('+', ' ')));
            }
        }

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>New when a page is navigated to, Back when a page above it was gone back from.</summary>
        public static NavigationMode GetNavigationMode(this NavigationParameters parameters) => parameters.NavigationMode;
    }

    public interface IDestructible
    {
        void Destroy();
    }
}
