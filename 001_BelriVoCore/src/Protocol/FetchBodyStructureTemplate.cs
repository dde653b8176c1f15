using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.Dependency;
using BelriVo.Core.Utility;
using BelriVo.Core.Common.Utility;
using Unity;

namespace BelriVo.Core.Protocol
{
    /// <summary>
    /// FetchBodyStructureとPartFetch処理のテンプレート
    /// 取得するSessionTypeによって処理を分けて呼び出す
    /// </summary>
    public class FetchBodyStructureTemplate
    {
        /// <summary>
        /// 取得時に扱う戦略
        /// </summary>
        private IFetchBodyStructureStrategy _strategy { get; }

        /// <summary>
        /// 戦略に渡すSessionType
        /// </summary>
        private SessionType _type { get; }

        /// <summary>
        /// 取得するSessionTypeと戦略を決める
        /// </summary>
        /// <param name="strategy"></param>
        /// <param name="type"></param>
        public FetchBodyStructureTemplate(IFetchBodyStructureStrategy strategy, SessionType type)
        {
            _strategy = strategy;
            _type = type;
        }

        /// <summary>
        /// Retry用FetchBodyStructure処理 Fetch時にErrorがでる場合に呼び出す
        /// FetchはBodyStructureのAttachmentのUidを1つずつ取得して追加していく処理
        /// 途中でErrorが出た場合は、戦略Strategyを必要に応じて、Clientを再取得して再度Retryを行う
        /// </summary>
        /// <param name="service">実行するService</param>
        /// <param name="notification">通知</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folder">フォルダ情報</param>
        /// <param name="messagesOriginal">呼び出しもとのUid付Message一覧</param>
        /// <param name="trigger">BackgroundかForegroundか</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <returns></returns>
        internal async Task FetchBodyStructureWithRetryAsync(
                IImapServiceInternal service,
                IProtocolNotification notification,
                CommonDataStore dataStore,
                IAccount account,
                IFolder folder,
                IList<IUidData> messagesOriginal,
                TriggerType trigger,
                CancellationToken cancellationToken)
        {
            var uids = messagesOriginal.Select(arg => (uint)arg.Uid).ToList();

            while (true)
            {
                IBelriVoImapClient client = service.Connect(account, cancellationToken);
                try
                {
                    var imapFolder = client.GetFolder(folder.FolderName);
                    if (imapFolder == null)
                    {
                        break;
                    }

                    imapFolder.Open(BelriVoFolderAccess.ReadOnly, cancellationToken);

                    while (uids.Any())
                    {
                        uint uid = uids.Take(1).First();
                        uids = uids.Skip(1).ToList();
                        var sw = new CustomStopwatch("ImapService",
                             $"FetchBodyStructureTemplate.FetchBodyStructureWithRetryAsync.Fetch({uid})");
                        List<IBelriVoMessageSummary> messages = imapFolder.Fetch(
                            new uint[] { uid },
                            BelriVoMessageSummaryItems.BodyStructure | BelriVoMessageSummaryItems.UniqueId,
                            cancellationToken).ToList();

#if DEBUG
                        sw.Stop("Completed");
#endif
                        // Strategy依存BelriVoFolderのCloseはNotification待ちがあるため非同期化
                        await TaskUtil.SetStopwatchAsync("ImapService", "FetchBodyStructureTemplate._strategy.FetchPartAsync()",
                    _strategy.FetchPartAsync(
                        service,
                        notification,
                        _type,
                        client,
                        dataStore,
                        account,
                        imapFolder,
                        folder,
                        messages,
                        messagesOriginal.Where(arg => arg.Uid == uid).ToList(),
                        trigger,
                        cancellationToken));
                    }

                    imapFolder.Close(false, cancellationToken);
                    break;
                }
                catch (BelriVoImapException e) when (e.IsBodyStructureException() || e.IsDisconnectedException() || e.IsEnvelopException())
                {
                    continue;
                }
                catch (BelriVoImapException)
                {
                    throw;
                }
                finally
                {
                    client.Disconnect(false, cancellationToken);
                }
            }
        }

        /// <summary>
        /// 通常用FetchBodyStructure処理
        /// Fetchは100件ずつAttachment情報を取得して、取得後、処理を行う
        /// あまりに長い場合は、途中でTaskがrejectされてしまうので分割する
        /// 途中でErrorが出た場合は、ClientのDisconnectを必要に応じて呼び出して、FetchBodyStructureWithRetryAsyncを呼び出す
        /// </summary>
        /// <param name="service">実行するService</param>
        /// <param name="notification">通知</param>
        /// <param name="dataStore">データストア</param>
        /// <param name="account">アカウント情報</param>
        /// <param name="folder">フォルダ情報</param>
        /// <param name="messages">呼び出しもとのUid付Message一覧</param>
        /// <param name="trigger">BackgroundかForegroundか</param>
        /// <param name="cancellationToken">キャンセルトークン</param>
        /// <returns></returns>
        internal async Task FetchBodyStructureAsync(
                IImapServiceInternal service,
                IProtocolNotification notification,
                CommonDataStore dataStore,
                IAccount account,
                IFolder folder,
                IList<IUidData> messages,
                TriggerType trigger,
                CancellationToken cancellationToken = default(CancellationToken))
        {
            var resolver = DependencyManager.Instance.Container.Resolve<IAccountBehaviorResolver>();
            var sw = new CustomStopwatch("ImapService",
                        "FetchBodyStructureTemplate.FetchBodyStructureAsync()");
            IBelriVoImapClient client = null;
            IBelriVoMailFolder imapFolder = null;
            foreach (var partMessages in messages.Buffer(resolver.Resolve(account).SyncActionBehavior.FetchBodyStructureNum))
            {
                client = service.Connect(account, cancellationToken);

                if (imapFolder == null)
                {
                    imapFolder = client.GetFolder(folder.FolderName);
                    if (imapFolder == null)
                    {
                        throw new BelriVoImapException("GetFolder() return null");
                    }
                    imapFolder.Open(BelriVoFolderAccess.ReadOnly, cancellationToken);
                }

                try
                {
                    var sw2 = new CustomStopwatch("ImapService",
                                "FetchBodyStructureTemplate.FetchBodyStructureAsync.Fetch()");
                    List<IBelriVoMessageSummary> messageSummary =
                imapFolder.Fetch(
                    partMessages.Select(arg => (uint)arg.Uid).ToList(),
                        BelriVoMessageSummaryItems.BodyStructure | BelriVoMessageSummaryItems.UniqueId,
                        cancellationToken).ToList();
#if DEBUG
                    sw2.Stop();
#endif
                    if (messageSummary.Any())
                    {
                        await TaskUtil.SetStopwatchAsync("ImapService", "FetchBodyStructureTemplate._strategy.FetchPartAsync()",
                            _strategy.FetchPartAsync(service, notification, _type, client, dataStore, account, imapFolder, folder, messageSummary, partMessages, trigger, cancellationToken));
                    }
                }
                catch (BelriVoImapException e) when (e.IsBodyStructureException() || e.IsDisconnectedException() || e.IsEnvelopException())
                {
                    imapFolder = null;
                    client = null;
                    await FetchBodyStructureWithRetryAsync(service, notification, dataStore, account, folder, partMessages, trigger, cancellationToken);
                    continue;
                }
                catch (BelriVoImapException)
                {
                    throw;
                }
            }

            imapFolder?.Close(false, cancellationToken);
            client?.Disconnect(false, cancellationToken);
        }
    }
}
