/*
 * Fetches IMAP message summaries for a list of UIDs and emits them in chunks through an
 * observable. A body-structure or envelope error in one chunk is reported through OnError. That
 * chunk is then fetched again one UID at a time on fresh connections, and any single UID that
 * fails is reported and skipped. All fetching happens inside the subscription.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.DataStore;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Protocol
{
    public static class ImapService_Fetch
    {
        /// <summary>
        /// Everything runs synchronously when the observable is subscribed to, so Subscribe returns
        /// only after every chunk is done. The returned disposable does nothing, so only the
        /// cancellation token can stop the work.
        /// </summary>
        internal static IObservable<IEnumerable<IBelriVoMessageSummary>> FetchInternal(IImapServiceInternal service, IAccount account, IFolder folder, IList<uint> uidsAll, BelriVoMessageSummaryItems items, int unit, Action<ImapFetchError> OnError, CancellationToken cancellationToken = default(CancellationToken))
        {
            var stopWatch = new CustomStopwatch("ImapService", $"ImapService.Fetch()");
            return Observable.Create<IEnumerable<IBelriVoMessageSummary>>(observer =>
            {
                IBelriVoImapClient client = null;
                IBelriVoMailFolder imapFolder = null;
                // Buffer splits the UIDs into chunks of unit size, with a shorter last chunk. For
                // example, 120 UIDs with a unit of 50 give chunks of 50, 50 and 20.
                foreach (var uids in uidsAll.Buffer(unit))
                {
                    // Connect is called for every chunk, but the folder is looked up and opened
                    // only when imapFolder is null. That happens on the first chunk and after a
                    // fallback.
                    client = service.Connect(account, cancellationToken);

                    if (imapFolder == null)
                    {
                        imapFolder = client.GetFolder(folder.FolderName);
                        if (imapFolder == null)
                        {
                            throw new BelriVoImapException("GetFolder() return null");
                        }

                        // The folder is opened read-only because summaries are only read here.
                        imapFolder.Open(BelriVoFolderAccess.ReadOnly, cancellationToken);
                    }

                    try
                    {
                        var remoteMessages = imapFolder.Fetch(uids, items, cancellationToken);
                        observer.OnNext(remoteMessages);
                    }
                    catch (BelriVoImapException e) when (e.IsBodyStructureException() || e.IsEnvelopException())
                    {
                        // After reporting the error, both references are cleared so that the next
                        // chunk looks up and opens the folder again. The failed chunk is then
                        // fetched again UID by UID.
                        OnError(new ImapFetchError(e));
                        client = null;
                        imapFolder = null;
                        FetchWithRetry(service, account, folder, uids, items, OnError, observer, cancellationToken);
                    }
                }

                // If the last chunk fell back to retrying, both references are null and nothing is
                // closed here, because FetchWithRetry closes its own folder and connection.
                if (imapFolder != null)
                {
                    imapFolder.Close(false, cancellationToken);
                }

                if (client != null)
                {
                    client.Disconnect(false, cancellationToken);
                }
                // Completion is signalled only after every chunk has been emitted or retried.
                observer.OnCompleted();
                return () => { };
            });

        }

        /// <summary>
        /// Each pass of the outer loop connects, opens the folder and fetches the remaining UIDs
        /// one at a time. After a body-structure or envelope error it reports the UID and
        /// reconnects for the rest. For example, with UIDs 10, 11 and 12 where 11 fails, 10 is
        /// emitted, 11 is reported and skipped, and 12 is emitted on a new connection.
        /// </summary>
        internal static void FetchWithRetry(IImapServiceInternal service, IAccount account, IFolder folder, IList<uint> uidsOriginal, BelriVoMessageSummaryItems items, Action<ImapFetchError> OnError, IObserver<IEnumerable<IBelriVoMessageSummary>> observer, CancellationToken cancellationToken)
        {
            var uids = new List<uint>(uidsOriginal);
            // Holds the UID taken last. An error raised before any fetch in a pass is therefore
            // reported with the previously taken UID, or 0 on the first pass.
            uint retryErrorUid = 0;

            /* Serverの不正なBODYSTRUCTEを無視するため、fetchを1件ずつ取得する */
            while (true)
            {

                var client = service.Connect(account, cancellationToken);
                try
                {
                    var imapFolder = client.GetFolder(folder.FolderName);
                    if (imapFolder == null)
                    {
                        throw new BelriVoImapException("GetFolder() return null");
                    }

                    imapFolder.Open(BelriVoFolderAccess.ReadOnly, cancellationToken);

                    while (uids.Any())
                    {
                        retryErrorUid = uids.Take(1).First();
                        // The UID is removed before it is fetched, so a failing UID is never
                        // retried and the outer loop always ends once the list is empty.
                        uids = uids.Skip(1).ToList();
                        var remoteMessages = imapFolder.Fetch(new uint[] { retryErrorUid }, items, cancellationToken);
                        observer.OnNext(remoteMessages);
                    }

                    imapFolder.Close(false, cancellationToken);
                    return;
                }
                catch (BelriVoImapException e) when (e.IsBodyStructureException() || e.IsEnvelopException())
                {
                    OnError(new ImapFetchError(retryErrorUid, e));
                    continue;
                }
                finally
                {
                    // Runs after a normal return and after every caught error, so each pass closes
                    // its own connection.
                    client.Disconnect(true, cancellationToken);
                }

            }
        }
    }
}
