/*
 * Configuration for numbered search-text databases that tracks, per number, whether that file has
 * been opened in this process. Each number therefore gets its migration callback until its own
 * first open, and Clear resets every number at once.
 */
using System.Collections.Generic;
using System.Linq;
using Realms;

namespace BelriVo.Core.Data.Models
{
    public class SearchTextRealmConfiguration : CustomRealmConfiguration
    {
        private static readonly object sLock = new object();
        private static readonly HashSet<int> used = new HashSet<int>();

        private int Number { get; set; }

        public SearchTextRealmConfiguration(string defaultDbPath, int number) : base(defaultDbPath)
        {
            Number = number;
        }

        public override bool IsUsed()
        {
            lock (sLock)
            {
                return used.Contains(Number);
            }
        }

        internal static void Clear()
        {
            lock (sLock)
            {
                used.Clear();
            }
        }

        public override void Opened()
        {
            lock (sLock)
            {
                used.Add(Number);
            }
        }
    }
}
