/*
 * Wraps a MailKit ImapClient behind IBelriVoImapClient and turns its folders and message bodies
 * into the app's own folder and body types. When built with an account id, the client works with
 * the IBelriVoImapFactory connection cache. If the account already has a cached entry, Connect
 * only pauses the idle timer and the authenticate methods do nothing. Disconnect then hands the
 * live connection back to the cache instead of closing it. Folder listing first collects the
 * server's role folders and then walks the personal namespace tree. Body retrieval picks one text
 * part from the body structure, downloads it and detects a charset when none is declared.
 */
using BelriVo.Core.Dependency;
using BelriVo.Core.Protocol;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Unity;
using BelriVo.Core.LibraryAdapter.Utility;
using System.Security;
using System.Net.Sockets;
using MailKit.Search;
using BelriVo.Core.DataStore;
using System.IO;
using Xamarin.Essentials;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.LibraryAdapter.Protocol.Imap4
{
    /// <summary>
    /// MailKit IMAP Client for Android.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    public class MailKitImapClient : IBelriVoImapClient
    {
        /// <summary>
        /// ImapClient from the MailKit library.
        /// </summary>
        internal ImapClient Client { get; set; }

        /// <summary>
        /// Null when the client is built without an account id; then every call goes straight to
        /// the server and the factory cache is bypassed. Any value, including 0, turns caching on.
        /// </summary>
        private int? AccountId { get; }

        /// <summary>
        /// <see cref="IBelriVoImapClient.AuthenticationMechanisms"/>
        /// </summary>
        public HashSet<string> AuthenticationMechanisms
        {
            // Hands out the set the MailKit client exposes, without copying it.
            [System.Security.SecurityCritical]
            get { return Client.AuthenticationMechanisms; }
        }

        /// <summary>
        /// Create a <see cref="MailKitImapClient"/>.
        /// </summary>
        public MailKitImapClient()
        {
            Client = new ImapClient();
        }

        /// <summary>
        /// Create a <see cref="MailKitImapClient"/> instance for test.
        /// </summary>
        /// <param name="stream">Stream for test log.</param>
        public MailKitImapClient(Stream stream)
        {
            // For testing only.
            Client = new ImapClient(new MailKit.ProtocolLogger(stream, leaveOpen: false));
        }

        /// <summary>
        /// Create a <see cref="MailKitImapClient"/> instance for imap cache.
        /// </summary>
        /// <param name="accountId">Account id.</param>
        public MailKitImapClient(int accountId = 0) : this()
        {
            // A call with no arguments binds to the parameterless constructor, not to this one, so
            // AccountId stays null there; the factory's AllocateClient reaches this overload with
            // a real account id.
            AccountId = accountId;
        }

        /// <summary>
        /// Create a <see cref="MailKitImapClient"/> instance for imap cache and test.
        /// </summary>
        /// <param name="stream">Stream for test log.</param>
        /// <param name="accountId">Account id.</param>
        public MailKitImapClient(Stream stream, int accountId = 0) : this(stream)
        {
            AccountId = accountId;
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.Connect(string, int, BelriVoSecureSocketOptions, CancellationToken)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void Connect(string host, int port, BelriVoSecureSocketOptions options, CancellationToken cancellationToken = default)
        {
            // The factory is looked up in the dependency container on each call rather than held,
            // so the cache check sees whichever factory is registered there.
            var factory = DependencyManager.Instance.Container.Resolve<IBelriVoImapFactory>();
            // A fresh connection is made only when there is no account id or the account has no
            // cached entry.
            if (!AccountId.HasValue || !factory.ContainsCache(AccountId.Value))
            {
                Client.Connect(host, port, MailKitUtils.ConvertSecureSocketOptions(options), cancellationToken);
                return;
            }
            // The account already has a cached, connected client, so no new connection is made.
            // Both due time and period are set to infinite so the eviction timer started by
            // RegisterCache cannot dispose the connection while it is in use.
            factory.UpdateTimer(Timeout.Infinite, Timeout.Infinite, AccountId.Value);
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.Authenticate(string, string, CancellationToken)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void Authenticate(string userName, string password, CancellationToken cancellationToken = default)
        {
            var factory = DependencyManager.Instance.Container.Resolve<IBelriVoImapFactory>();
            // Skipped for an account with a cached entry, which reuses the session already held on
            // that connection.
            if (!AccountId.HasValue || !factory.ContainsCache(AccountId.Value))
            {
                Client.Authenticate(userName, password, cancellationToken);
            }
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.AuthenticateByOAuth2(string, string, CancellationToken)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void AuthenticateByOAuth2(string userName, string accessToken, CancellationToken cancellationToken = default)
        {
            var factory = DependencyManager.Instance.Container.Resolve<IBelriVoImapFactory>();
            if (!AccountId.HasValue || !factory.ContainsCache(AccountId.Value))
            {
                // Uses MailKit's XOAUTH2 SASL mechanism, passing the access token as the
                // credential.
                var saslMechanismOAuth2 = new SaslMechanismOAuth2(userName, accessToken);
                Client.Authenticate(saslMechanismOAuth2, cancellationToken);
            }
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.Disconnect(bool, CancellationToken)"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void Disconnect(bool quit, CancellationToken cancellationToken = default)
        {
            // Without an account id the connection is really closed; quit controls whether LOGOUT
            // is sent first.
            if (!AccountId.HasValue)
            {
                Client.Disconnect(quit, cancellationToken);
                return;
            }

            {
                var factory = DependencyManager.Instance.Container.Resolve<IBelriVoImapFactory>();
                // With an account id the socket stays open and this client is parked in the
                // factory cache, which disposes it once its countdown expires. The quit flag is
                // not used on this path. If the account already has an entry, RegisterCache keeps
                // that entry and its client.
                factory.RegisterCache(this, AccountId.Value);
            }
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.NoOp"/>
        /// </summary>
        public void NoOp()
        {
            // Sends an IMAP NOOP; the factory uses this to probe a cached connection and replaces
            // the client when it throws.
            Client.NoOp();
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.Dispose"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public void Dispose()
        {
            // Closes the MailKit client; the factory calls this when a cache entry expires or is
            // cleared.
            Client.Dispose();
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.HasSpecialFolder"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public bool HasSpecialFolder()
        {
            // True when the server advertises SPECIAL-USE or XLIST, either of which lets MailKit
            // resolve folders such as Sent or Trash by role.
            return (Client.Capabilities & (ImapCapabilities.SpecialUse | ImapCapabilities.XList)) != 0;
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.GetFolders"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public Dictionary<BelriVoSpecialFolder, List<IBelriVoMailFolder>> GetFolders(CancellationToken cancellationToken = default)
        {
            var result = new Dictionary<BelriVoSpecialFolder, List<IBelriVoMailFolder>>();

            // SpecialFolder
            if (HasSpecialFolder())
            {
                // Every SpecialFolder value is tried, and values that ConvertSpecialFolder maps to
                // Normal are skipped, which also keeps the Normal key free for the add below. Each
                // mapped role gets a list even when the server has no such folder, in which case
                // the list is empty.
                foreach (SpecialFolder type in System.Enum.GetValues(typeof(SpecialFolder)))
                {
                    var specialType = ConvertSpecialFolder(type);
                    if (specialType == BelriVoSpecialFolder.Normal)
                    {
                        continue;
                    }
                    var specialFolders = GetSpecialFolder(type);
                    result.Add(specialType, specialFolders);
                }
            }

            // Normal Folder
            var outFolders = new List<IBelriVoMailFolder>();
            // The walk starts at the first personal namespace, so the server must report at least
            // one.
            var parentFolder = Client.GetFolder(Client.PersonalNamespaces[0]);
            GetNormalFoldersRecursively(parentFolder, outFolders, cancellationToken);

            // Normal holds every existing folder found by the walk, which can include folders also
            // listed under a role.
            result.Add(BelriVoSpecialFolder.Normal, outFolders);

            return result;
        }

        /// <summary>
        /// Adds all existing children of one level before descending into them. For a tree where A
        /// holds B and C and B holds D, walking A yields B, C, then D.
        /// </summary>
        internal void GetNormalFoldersRecursively(IMailFolder parentFolder, List<IBelriVoMailFolder> outFolders, CancellationToken cancellationToken)
        {
            // GetSubfolders(false) lists all subfolders, not only subscribed ones; entries the
            // server marks as non-existent are dropped.
            var folders = parentFolder.GetSubfolders(false, cancellationToken).Where(arg => arg.Exists).ToList();

            // Folders whose STATUS or open fails with a command error convert to null and are left
            // out, but the loop below still descends into them.
            var convFolders = folders.Select(arg => ConvertToBelriVoMailFolderWithInfo(arg))
                .Where(arg => arg != null).ToList();
            outFolders.AddRange(convFolders);

            // isParentFolder decides whether listing this folder's children could return anything.
            foreach (var folder in folders.Where((arg) => isParentFolder(arg)))
            {
                GetNormalFoldersRecursively(folder, outFolders, cancellationToken);
            }
        }

        [System.Security.SecurityCritical]
        private List<IBelriVoMailFolder> GetSpecialFolder(SpecialFolder type)
        {
            var folders = new List<IBelriVoMailFolder>();

            // MailKit returns null when the server names no folder for this role, which leaves the
            // list empty.
            var folder = Client.GetFolder(type);
            if (folder != null)
            {
                // The added entry is null when the folder cannot be opened, so callers may find a
                // null inside the list.
                folders.Add(ConvertToBelriVoMailFolderWithInfo(folder));
            }

            return folders;
        }

        /// <summary>
        /// Loads the unread count and UIDVALIDITY before copying them into the app folder. Returns
        /// null when the server rejects either command; other exception types are not caught and
        /// reach the caller.
        /// </summary>
        private IBelriVoMailFolder ConvertToBelriVoMailFolderWithInfo(IMailFolder folder)
        {
            // This method will raise an Exception if the mail folder is not changeable,
            // because there is no permission(ReadOnly etc.) or not supported IMAP function.
            // e.g. Because the spam folder may not be changeable depending on the ISP,
            // it raises an exception and returns null.
            // Also, the return value is rarely null.
            try
            {
                // The unread count is queried with STATUS and the folder is opened read-only only so
                // that UIDVALIDITY is loaded before copying them.
                folder.Status(StatusItems.Unread);
                folder.Open(FolderAccess.ReadOnly);
                var converted = ConvertToBelriVoMailFolder(folder);
                folder.Close();
                return converted;
            }
            catch (ImapCommandException)
            {
                return null;
            }
        }

        private IBelriVoMailFolder ConvertToBelriVoMailFolder(IMailFolder folder)
        {
            // Copies the values MailKit currently holds, so UidValidity and Unread are filled only
            // if an earlier STATUS or open loaded them. The MailKit folder is wrapped so
            // GetMessageBody can cast it back from Native.
            IBelriVoMailFolder folder2 = new MailKitMailFolder(folder)
            {
                FullName = folder.FullName,
                UidValidity = folder.UidValidity,
                Unread = folder.Unread,
                DirectorySeparator = folder.DirectorySeparator,
            };

            return folder2;
        }

        /// <summary>
        /// Maps the seven roles the app knows; any other SpecialFolder value yields Normal, which
        /// GetFolders skips.
        /// </summary>
        internal BelriVoSpecialFolder ConvertSpecialFolder(SpecialFolder src)
        {
            BelriVoSpecialFolder result = BelriVoSpecialFolder.Normal;
            switch (src)
            {
                case SpecialFolder.All:
                    result = BelriVoSpecialFolder.All;
                    break;
                case SpecialFolder.Archive:
                    result = BelriVoSpecialFolder.Archive;
                    break;
                case SpecialFolder.Drafts:
                    result = BelriVoSpecialFolder.Drafts;
                    break;
                case SpecialFolder.Flagged:
                    result = BelriVoSpecialFolder.Flagged;
                    break;
                case SpecialFolder.Junk:
                    result = BelriVoSpecialFolder.Junk;
                    break;
                case SpecialFolder.Sent:
                    result = BelriVoSpecialFolder.Sent;
                    break;
                case SpecialFolder.Trash:
                    result = BelriVoSpecialFolder.Trash;
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Get a folder
        /// </summary>
        /// <param name="folderName">Full folder name</param>
        /// <returns>Mail folder.</returns>
        [System.Security.SecurityCritical]
        public IBelriVoMailFolder GetFolder(string folderName)
        {
            // No STATUS or open is sent, so UidValidity and Unread carry whatever MailKit already
            // holds for this folder.
            var folder = Client.GetFolder(folderName);

            return ConvertToBelriVoMailFolder(folder);
        }

        /// <summary>
        /// Get a folder.
        /// include folder information.
        /// </summary>
        /// <param name="folderName">Full folder name</param>
        /// <returns>Mail folder.</returns>
        [System.Security.SecurityCritical]
        public IBelriVoMailFolder GetFolderWithFolderInfo(string folderName)
        {
            var folder = Client.GetFolder(folderName);

            // Unlike GetFolder this issues STATUS and opens the folder, and it returns null when
            // the server rejects those commands.
            return ConvertToBelriVoMailFolderWithInfo(folder);
        }

        /// <summary>
        /// Creates a new mail folder.
        /// </summary>
        /// <param name="folderName">Full folder name</param>
        /// <returns>Created mail folder.</returns>
        [System.Security.SecurityCritical]
        public IBelriVoMailFolder CreateFolder(string folderName)
        {
            IMailFolder folder;

            try
            {
                // The folder is created under the first personal namespace as one that can hold
                // messages.
                folder = Client.GetFolder(Client.PersonalNamespaces[0])
                    .Create(folderName, true);
            }
            catch (ImapCommandException)
            {
                // exists or create permission error.
                folder = Client.GetFolder(folderName);
            }

            // STATUS UIDVALIDITY fills UidValidity before conversion on both the create and the
            // lookup path.
            folder.Status(StatusItems.UidValidity);

            return ConvertToBelriVoMailFolder(folder);
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.GetMessageBody"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public IBelriVoMailBody GetMessageBody(string folderName, IMessage msg, System.Threading.CancellationToken cancellationToken = default)
        {
            var folder = Client.GetFolder(folderName);
            // The folder is opened read-only on every call before fetching.
            folder.Open(FolderAccess.ReadOnly);

            try
            {
                // Only the UID and the MIME body structure are fetched here; FindBodyPart needs
                // the structure to pick a part, and the part's content is downloaded separately.
                const MessageSummaryItems ITEMS = MessageSummaryItems.UniqueId
                    | MessageSummaryItems.BodyStructure;
                // The stored Uid is narrowed to uint, the range of an IMAP UID.
                var uids = new List<UniqueId>
                {
                    new UniqueId((uint)msg.Uid)
                };
                var messages = folder.Fetch(
                    uids,
                    ITEMS);

                // An empty result means no message with that UID exists in the folder, which is
                // reported as null.
                if (messages.Count <= 0)
                {
                    return null;
                }

                return ConvertToBelriVoMailBody(folder, messages[0], cancellationToken);
            }
            catch (ImapProtocolException e)
            {
                // Protocol-level failures are rewrapped in the app's IMAP exception; other
                // exceptions, including command errors, propagate unchanged.
                throw new BelriVoImapException(
                    "Exception while GetMessageBody",
                    e);
            }
        }

        /// <summary>
        /// Picks the part to show and records its content type in result, preferring HTML. The
        /// order is HtmlBody, then TextBody, then the first text/html part, then the first
        /// text/plain part anywhere in BodyParts. If none exists, it returns null and leaves
        /// ContentType unset.
        /// </summary>
        internal static BodyPartBasic FindBodyPart(IMessageSummary messageSummary, MailKitMailBody result)
        {
            var bodyPart = messageSummary.HtmlBody;
            if (bodyPart != null)
            {
                result.ContentType = ContentType.TEXT_HTML;
                return bodyPart;
            }

            bodyPart = messageSummary.TextBody;
            if (bodyPart != null)
            {
                result.ContentType = ContentType.TEXT_PLAIN;
                return bodyPart;
            }

            var part = messageSummary.BodyParts.FirstOrDefault(arg => arg.ContentType.IsMimeType("text", "html"));
            if (part != null)
            {
                result.ContentType = ContentType.TEXT_HTML;
                // The cast relies on MailKit representing text media types as BodyPartText.
                bodyPart = (BodyPartText)part;
            }
            else
            {
                part = messageSummary.BodyParts.FirstOrDefault(arg => arg.ContentType.IsMimeType("text", "plain"));
                if (part != null)
                {
                    result.ContentType = ContentType.TEXT_PLAIN;
                    bodyPart = (BodyPartText)part;
                }
            }

            return bodyPart;
        }

        /// <summary>
        /// <see cref="IBelriVoImapClient.GetMessageBody"/>
        /// </summary>
        [System.Security.SecurityCritical]
        public IBelriVoMailBody GetMessageBody(IBelriVoMailFolder mailFolder, IBelriVoMessageSummary messageSummary, System.Threading.CancellationToken cancellationToken)
        {
            // Both arguments must come from the MailKit adapters, since their Native objects are
            // cast back to MailKit types; any other implementation makes the cast throw.
            var n_mailFolder = (IMailFolder)mailFolder.Native;
            var n_messageSummary = (IMessageSummary)messageSummary.Native;
            return ConvertToBelriVoMailBody(n_mailFolder, n_messageSummary, cancellationToken);
        }

        /// <summary>
        /// Downloads the chosen part and fills a MailKitMailBody. The body flags are set the same
        /// way whether or not a part was found, so a message with no text part comes back marked
        /// received with no BodyData.
        /// </summary>
        internal IBelriVoMailBody ConvertToBelriVoMailBody(IMailFolder mailFolder, IMessageSummary messageSummary, System.Threading.CancellationToken cancellationToken)
        {
            var result = new MailKitMailBody();

            var bodyPart = FindBodyPart(messageSummary, result);

            if (bodyPart != null)
            {
                // The cast matches the text part that FindBodyPart picked from the body structure.
                var entity = (MimeKit.TextPart)mailFolder.GetBodyPart(messageSummary.UniqueId, bodyPart, cancellationToken);
                byte[] contents = null;
                if (entity.Content != null)
                {
                    using (var stream = new MemoryStream())
                    {
                        // DecodeTo removes the transfer encoding, such as base64 or
                        // quoted-printable, leaving the charset-encoded bytes for detection.
                        entity.Content.DecodeTo(stream);
                        contents = stream.ToArray();
                    }
                }

                // The decoded bytes are sniffed only when the part declares no charset; a detected
                // name is written onto the entity so entity.Text below decodes with it. A declared
                // charset is never overridden.
                if (string.IsNullOrEmpty(entity.ContentType.Charset) && contents != null)
                {
                    var charset = CharsetDetector.Detect(contents);

                    if (!string.IsNullOrEmpty(charset))
                    {
                        entity.ContentType.Charset = charset;
                    }
                }

                result.BodyData = entity.Text;
                // Octets is the part's size as given in the body structure, which can differ from
                // the decoded length.
                result.BodySize = (int)bodyPart.Octets;
            }

            result.IsBodyReceived = true;
            result.IsBodyBroken = false;
            result.IsBodyBrokenTail = false;

            return result;
        }

        /// <summary>
        /// With the CHILDREN capability the server's \HasChildren flag is trusted; without it,
        /// every folder not marked \NoInferiors is tried. A folder with no flags is searched on a
        /// server lacking CHILDREN but skipped on one that has it.
        /// </summary>
        private bool isParentFolder(IMailFolder arg)
        {
            var hasChildren = Client.Capabilities.HasFlag(ImapCapabilities.Children);
            if (!hasChildren)
            {
                return !arg.Attributes.HasFlag(FolderAttributes.NoInferiors);
            }
            else
            {
                return arg.Attributes.HasFlag(FolderAttributes.HasChildren);
            }
        }
    }
}
