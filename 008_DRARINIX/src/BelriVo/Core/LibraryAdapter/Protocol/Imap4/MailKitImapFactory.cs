/*
 * Creates IMAP clients and keeps at most one live connection per account so it can be reused
 * across sessions. A client built with an account id registers itself here from Disconnect. The
 * entry's one-shot timer disposes it after _seconds, and Connect on that account pauses the timer.
 * GetClient with an account id probes a cached client with NOOP and replaces it when the probe
 * fails. Timer callbacks and account-update events clear entries, and every dictionary access
 * locks the dictionary.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using Unity;
using Xamarin.Essentials;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKit IMAP4 factory for Android.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    public class MailKitImapFactory : IBelriVoImapFactory
    {
        /// <summary>
        /// Connection cache list.
        /// </summary>
        private IDictionary<int, Pair<IBelriVoImapClient, Timer>> _cache { get; }

        /// <summary>
        /// One search query factory instance is shared by all callers.
        /// </summary>
        private IBelriVoSearchQueryFactory SearchQueryFactory { get; } = new MailKitSearchQueryFactory();

        /// <summary>
        /// Connection cache terminate time.
        /// </summary>
        internal int _seconds = 30 * 1000;

        /// <summary>
        /// Create a <see cref="MailKitImapFactory"/> instance.
        /// </summary>
        public MailKitImapFactory()
        {
            _cache = new Dictionary<int, Pair<IBelriVoImapClient, Timer>>();

            // Subscribes to account events for the life of the factory, so changing an account's
            // settings drops its cached connection.
            new AccountMessagingCenter()
                .Subscribe(new Action<AccountEventValues>(OnUpdateAccount));
        }

        /// <summary>
        /// Update account handle.
        /// </summary>
        /// <param name="ev">Account values.</param>
        private void OnUpdateAccount(AccountEventValues ev)
        {
            // Only UpdateAccount events evict; other event types are ignored.
            if (ev.Type == AccountEventType.UpdateAccount)
            {
                ClearCache(ev.Account.AccountId);
            }
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.GetClient()"/></summary>
        [System.Security.SecurityCritical]
        public IBelriVoImapClient GetClient()
        {
            // Without an account id this client never enters the cache, and its Disconnect really
            // closes it.
            return new MailKitImapClient();
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.GetClient(Stream)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public IBelriVoImapClient GetClient(Stream stream)
        {
            return new MailKitImapClient(stream);
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.GetClient(int)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public IBelriVoImapClient GetClient(int accountId)
        {
            return GetClient(null, accountId);
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.GetClient(Stream, int)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public IBelriVoImapClient GetClient(Stream stream, int accountId)
        {
            IBelriVoImapClient client = null;
            // Lookup, probe and allocation run under one lock, so any eviction finishes before
            // another caller reads the entry.
            lock (_cache)
            {
                client = GetClientInternal(accountId, stream);
            }
            return client;
        }

        [System.Security.SecurityCritical]
        private IBelriVoImapClient GetClientInternal(int accountId, Stream stream = null)
        {
            // A cached client is returned after its NOOP succeeds; it stays in the cache, and its
            // timer keeps running until Connect pauses it.
            if (_cache.TryGetValue(accountId, out Pair<IBelriVoImapClient, Timer> pair))
            {
                try
                {
                    IBelriVoImapClient c = pair.First;
                    c.NoOp();
                    return c;
                }
                catch (Exception)
                {
                    // Any failure of the probe evicts and disposes the entry; ClearCache takes the
                    // same lock again, which Monitor allows on the same thread.
                    ClearCache(accountId);
                }
            }
            // Reached on a miss or after eviction; the new client is not cached until its
            // Disconnect registers it.
            return AllocateClient(accountId, stream);
        }

        /// <summary>
        /// Allocate a new client for the account.
        /// </summary>
        /// <param name="accountId">Account id.</param>
        /// <param name="stream">Stream for test log.</param>
        /// <returns>New client.</returns>
        internal virtual IBelriVoImapClient AllocateClient(int accountId, Stream stream = null)
        {
            // Virtual so a subclass can supply other clients; the stream only turns on protocol
            // logging.
            if (stream != null)
            {
                return new MailKitImapClient(stream, accountId);
            }
            return new MailKitImapClient(accountId);
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.RegisterCache(IBelriVoImapClient, int)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void RegisterCache(IBelriVoImapClient client, int accountId)
        {
            lock (_cache)
            {
                // An existing entry is kept and the passed client is not stored, so the first
                // registered client per account stays cached.
                if (!_cache.TryGetValue(accountId, out Pair<IBelriVoImapClient, Timer> pair))
                {
                    // A Timer built with only a callback starts stopped; when it fires, the
                    // callback runs on a thread-pool thread and evicts this account's entry.
                    pair = new Pair<IBelriVoImapClient, Timer>(client, new Timer(state =>
                    {
                        ClearCache(accountId);
                    }));
                    _cache.Add(accountId, pair);
                }
                // Arms the timer once: _seconds is in milliseconds, so 30 * 1000 fires after 30
                // seconds, and an infinite period means it does not repeat.
                UpdateTimer(_seconds, Timeout.Infinite, accountId);
            }
        }


        /// <summary>
        /// <see cref="IBelriVoImapFactory.UpdateTimer(int, int, int)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public bool? UpdateTimer(int dueTime, int period, int accountId)
        {
            Pair<IBelriVoImapClient, Timer> pair;
            lock (_cache)
            {
                // Only the lookup is locked; Change runs outside the lock.
                _cache.TryGetValue(accountId, out pair);
            }
            // Null when the account has no entry, otherwise the result of Timer.Change.
            return pair?.Second.Change(dueTime, period);
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.ContainsCache(int)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public bool ContainsCache(int accountId)
        {
            bool contius = false;
            lock (_cache)
            {
                contius = _cache.ContainsKey(accountId);
            }
            return contius;
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.GetSearchQueryFactory()"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public IBelriVoSearchQueryFactory GetSearchQueryFactory()
        {
            return SearchQueryFactory;
        }

        /// <summary>
        /// Generate a new Message-Id value.
        /// </summary>
        /// <returns>Message-Id.</returns>
        public string GenerateHeaderMessageId()
        {

            return MimeKit.Utils.MimeUtils.GenerateMessageId();
        }

        /// <summary>
        /// Clear connection cache.
        /// </summary>
        /// <param name="accountId">Account id.</param>
        public void ClearCache(int accountId)
        {
            lock (_cache)
            {
                // Absent ids are a no-op; the client is disposed, closing its connection, and its
                // timer is disposed before the entry is removed.
                if (_cache.TryGetValue(accountId, out Pair<IBelriVoImapClient, Timer> pair))
                {
                    pair.First.Dispose();
                    pair.Second.Dispose();
                    _cache.Remove(accountId);
                }
            }
        }

        /// <summary>
        /// <see cref="IBelriVoImapFactory.ClearCacheAll()"/>
        /// </summary>
        public void ClearCacheAll()
        {
            lock (_cache)
            {
                // Entries are disposed from a snapshot, and the dictionary is then emptied in one
                // step.
                foreach (var pair in _cache.ToArray())
                {
                    var value = pair.Value;
                    value.First.Dispose();
                    value.Second.Dispose();
                }
                _cache.Clear();
            }
        }
    }
}
