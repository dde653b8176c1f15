using BelriVo.Core.Protocol;
using System.Threading;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// Pair of imap client and timer.
    /// </summary>
    /// <typeparam name="TFirst">ImapClient.</typeparam>
    /// <typeparam name="TSecond">Timer.</typeparam>
    public class Pair<TFirst, TSecond>
    {
        /// <summary>
        /// First client section.
        /// </summary>
        public TFirst First { get; }

        /// <summary>
        /// Second time section.
        /// </summary>
        public TSecond Second { get; }

        /// <summary>
        /// Create a pair.
        /// </summary>
        /// <param name="first">Imap client.</param>
        /// <param name="second">Terminate time.</param>
        public Pair(TFirst first, TSecond second)
        {
            // Holds a cached client and its expiry timer for one account; both are set once and
            // never replaced.
            First = first;
            Second = second;
        }
    }
}
