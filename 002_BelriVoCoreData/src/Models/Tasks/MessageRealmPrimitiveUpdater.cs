/*
 * Provides one updater per message field, each holding a new value and writing it onto a
 * MessageObject through ApplyValue while the caller's write transaction is open. A caller such as
 * UpdateDraftMessageTask applies the updaters, commits, and then calls CleanUp with the outcome.
 * Only the two body-file updaters act on that outcome, deleting either the previous file or the
 * newly written one in local storage. The address-list updaters delete the old AddressObject rows
 * from the Realm before attaching new ones. ShouldUpdateFilter is true for every updater here
 * except the body-structure flag updater.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using BelriVo.Core.Data.Models.Objects;
using Realms;

namespace BelriVo.Core.Data.Models.Tasks
{
    /// <summary>
    /// ApplyValue forwards unchanged to the abstract ApplyMessageValue, so a subclass supplies only
    /// that method and overrides CleanUp or ShouldUpdateFilter when it needs to.
    /// </summary>
    internal abstract class RealmMessageUpdater : IMessageUpdater
    {
        internal abstract void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method);

        public void ApplyValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            this.ApplyMessageValue(realm, o, method);
        }

        /// <summary>
        /// The default ignores the outcome, which suits updaters whose whole effect lives in the
        /// Realm and is kept or discarded along with the transaction.
        /// </summary>
        public virtual void CleanUp(bool success)
        {
            // 何もしない
        }
        /// <summary>
        /// Only RealmIsBodyStructureReceivedUpdater overrides this in this file, and it returns
        /// false.
        /// </summary>
        public virtual bool ShouldUpdateFilter
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Writes the stored long into Date exactly as it was given.
    /// </summary>
    internal class RealmMessageDateUpdater : RealmMessageUpdater
    {
        private readonly long _date;
        internal RealmMessageDateUpdater(long date)
        {
            _date = date;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.Date = _date;
        }
    }

    internal class RealmMessageFromUpdater : RealmMessageUpdater
    {
        private readonly AddressData _from;
        internal RealmMessageFromUpdater(AddressData from)
        {
            _from = from;
        }
        /// <summary>
        /// Deletes the current From address object from the Realm itself, not just the link. It
        /// then attaches a newly built AddressObject when an address was given, so a null argument
        /// only deletes the old sender.
        /// </summary>
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            if (o.From != null)
            {
                realm.Remove(o.From);
            }

            if (_from != null)
            {
                var n = new AddressObject(_from);
                o.From = n;
            }
        }
    }

    internal class RealmMessageToUpdater : RealmMessageUpdater
    {
        private readonly IList<AddressData> _to;
        internal RealmMessageToUpdater(IList<AddressData> to)
        {
            // Copies the incoming list, so later changes by the caller do not alter what is
            // written; passing null throws ArgumentNullException here.
            _to = new List<AddressData>(to);
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            // Walks a copy of o.To because removing these objects from the Realm can also drop
            // them from o.To, which would change the list during enumeration.
            foreach (var ao in new List<AddressObject>(o.To))
            {
                realm.Remove(ao);
            }

            // Each given address becomes a new AddressObject appended in input order, so two
            // recipients yield two entries; an empty input takes the else branch and clears the
            // list.
            if (_to.Count > 0)
            {
                foreach (var value in _to)
                {
                    var n = new AddressObject(value);
                    o.To.Add(n);
                }
            }
            else
            {
                o.To.Clear();
            }
        }
    }

    /// <summary>
    /// Follows the same steps as the To updater for the Cc list: it deletes the old address rows,
    /// then rebuilds the list or clears it.
    /// </summary>
    internal class RealmMessageCcUpdater : RealmMessageUpdater
    {
        private readonly IList<AddressData> _cc;
        internal RealmMessageCcUpdater(IList<AddressData> cc)
        {
            _cc = new List<AddressData>(cc);
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            foreach (var ao in new List<AddressObject>(o.Cc))
            {
                realm.Remove(ao);
            }

            if (_cc.Count > 0)
            {
                foreach (var value in _cc)
                {
                    var n = new AddressObject(value);
                    o.Cc.Add(n);
                }
            }
            else
            {
                o.Cc.Clear();
            }
        }
    }

    /// <summary>
    /// Follows the same steps as the To updater, applied to the Bcc list.
    /// </summary>
    internal class RealmMessageBccUpdater : RealmMessageUpdater
    {
        private readonly IList<AddressData> _bcc;
        internal RealmMessageBccUpdater(IList<AddressData> bcc)
        {
            _bcc = new List<AddressData>(bcc);
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            foreach (var ao in new List<AddressObject>(o.Bcc))
            {
                realm.Remove(ao);
            }

            if (_bcc.Count > 0)
            {
                foreach (var value in _bcc)
                {
                    var n = new AddressObject(value);
                    o.Bcc.Add(n);
                }
            }
            else
            {
                o.Bcc.Clear();
            }
        }
    }

    /// <summary>
    /// Stores the given hash string as it is; the hash is not derived here from any address list.
    /// </summary>
    internal class RealmMessageAddressHashUpdater : RealmMessageUpdater
    {
        private readonly string _hash;
        internal RealmMessageAddressHashUpdater(string hash)
        {
            _hash = hash;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.AddressHash = _hash;
        }
    }

    internal class RealmMessageSubjectUpdater : RealmMessageUpdater
    {
        private readonly string _subject;
        internal RealmMessageSubjectUpdater(string subject)
        {
            _subject = subject;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.Subject = _subject;
        }
    }

    internal class RealmMessageHeaderMessageIdUpdater : RealmMessageUpdater
    {
        private readonly string _headerMessageId;
        internal RealmMessageHeaderMessageIdUpdater(string headerMessageId)
        {
            _headerMessageId = headerMessageId;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.HeaderMessageId = _headerMessageId;
        }
    }

    internal class RealmMessageReferMessageIdUpdater : RealmMessageUpdater
    {
        private readonly long _referMessageId;
        internal RealmMessageReferMessageIdUpdater(long referMessageId)
        {
            _referMessageId = referMessageId;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.ReferMessageId = _referMessageId;
        }
    }

    /// <summary>
    /// Sets IsBodyStructureReceived, and unlike the other flag updaters it reports
    /// ShouldUpdateFilter as false.
    /// </summary>
    internal class RealmIsBodyStructureReceivedUpdater : RealmMessageUpdater
    {
        private readonly bool _isBodyStructureReceived;
        internal RealmIsBodyStructureReceivedUpdater(bool isBodyStructureReceived)
        {
            _isBodyStructureReceived = isBodyStructureReceived;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.IsBodyStructureReceived = _isBodyStructureReceived;
        }
        public override bool ShouldUpdateFilter
        {
            get { return false; }
        }

    }

    internal class RealmMessageBodyDataUpdater : RealmMessageUpdater
    {
        private readonly string _bodyData;
        /// <summary>
        /// ApplyMessageValue sets both paths and CleanUp reads them, so CleanUp must follow
        /// ApplyMessageValue on the same instance. A second apply would overwrite both paths, so
        /// one instance serves one message.
        /// </summary>
        private string _oldUrl { get; set; }
        private string _newUrl { get; set; }
        internal RealmMessageBodyDataUpdater(string bodyData)
        {
            _bodyData = bodyData;
        }
        /// <summary>
        /// Writes the new text to a fresh local file before the commit and points BodyDataUrl at
        /// it, leaving the previous file in place. If the transaction fails, CleanUp removes the
        /// new file and the rolled-back path still refers to an existing file.
        /// </summary>
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            this._oldUrl = o.BodyDataUrl;
            this._newUrl = o.BodyDataUrl = LocalStorageUtility.WriteString(_bodyData);
            o.BodyData = null;      // キャッシュ削除
        }
        public override void CleanUp(bool success)
        {
            // 成功したら旧ファイルを削除、失敗したら新ファイルを削除
            if (success)
            {
                LocalStorageUtility.DeleteFile(_oldUrl);
            }
            else
            {
                LocalStorageUtility.DeleteFile(_newUrl);
            }
        }
    }

    internal class RealmMessageBodySizeUpdater : RealmMessageUpdater
    {
        private readonly int _bodySize;
        internal RealmMessageBodySizeUpdater(int bodySize)
        {
            _bodySize = bodySize;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.BodySize = _bodySize;
        }
    }

    internal class RealmMessageBodyEncodingUpdater : RealmMessageUpdater
    {
        private readonly int _bodyEncoding;
        internal RealmMessageBodyEncodingUpdater(int bodyEncoding)
        {
            _bodyEncoding = bodyEncoding;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.BodyEncoding = _bodyEncoding;
        }
    }

    internal class RealmMessageIsBodyBrokenUpdater : RealmMessageUpdater
    {
        private readonly bool _isBodyBroken;
        internal RealmMessageIsBodyBrokenUpdater(bool isBodyBroken)
        {
            _isBodyBroken = isBodyBroken;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.IsBodyBroken = _isBodyBroken;
        }
    }

    internal class RealmMessageIsBodyBrokenTailUpdater : RealmMessageUpdater
    {
        private readonly bool _isBodyBrokenTail;
        internal RealmMessageIsBodyBrokenTailUpdater(bool isBodyBrokenTail)
        {
            _isBodyBrokenTail = isBodyBrokenTail;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.IsBodyBrokenTail = _isBodyBrokenTail;
        }
    }

    internal class RealmMessageIsBodyReceivedUpdater : RealmMessageUpdater
    {
        private readonly bool _isBodyReceived;
        internal RealmMessageIsBodyReceivedUpdater(bool isBodyReceived)
        {
            _isBodyReceived = isBodyReceived;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.IsBodyReceived = _isBodyReceived;
        }
    }

    /// <summary>
    /// Uses the same two-file scheme as the body text updater but writes raw bytes through
    /// WriteBytes to BodyOriginalDataUrl; unlike that updater, it clears no cached field.
    /// </summary>
    internal class RealmMessageBodyOriginDataUpdater : RealmMessageUpdater
    {
        private readonly byte[] _bodyOriginalData;
        private string _oldUrl { get; set; }
        private string _newUrl { get; set; }

        internal RealmMessageBodyOriginDataUpdater(byte[] bodyOriginalData)
        {
            _bodyOriginalData = bodyOriginalData;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            // 新データを作成
            this._oldUrl = o.BodyOriginalDataUrl;
            this._newUrl = o.BodyOriginalDataUrl = LocalStorageUtility.WriteBytes(_bodyOriginalData);
        }
        public override void CleanUp(bool success)
        {
            // 成功したら旧ファイルを削除、失敗したら新ファイルを削除
            if (success)
            {
                LocalStorageUtility.DeleteFile(_oldUrl);
            }
            else
            {
                LocalStorageUtility.DeleteFile(_newUrl);
            }
        }
    }

    internal class RealmMessageBodyLocationUpdater : RealmMessageUpdater
    {
        private readonly byte[] _bodyLocation;
        internal RealmMessageBodyLocationUpdater(byte[] bodyLocation)
        {
            _bodyLocation = bodyLocation;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.BodyLocation = _bodyLocation;
        }
    }

    internal class RealmMessageHtmlInnerTextUpdater : RealmMessageUpdater
    {
        private readonly string _htmlInnerText;

        internal RealmMessageHtmlInnerTextUpdater(string innerText)
        {
            _htmlInnerText = innerText;
        }
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            // The stored size counts UTF-8 bytes, not characters: "abc" gives 3, a single "é"
            // gives 2, and null text gives 0.
            var searchTextSize = _htmlInnerText != null ? Encoding.UTF8.GetByteCount(_htmlInnerText) : 0;
            o.SearchTextSize = searchTextSize;
            o.SetSearchText(realm, _htmlInnerText, o.ContentType, method);// 検索テーブル作成を忘れてはならない
        }
    }

    internal class RealmMessageBodyPreviewUpdater : RealmMessageUpdater
    {
        internal RealmMessageBodyPreviewUpdater(){}
        /// <summary>
        /// Carries no value of its own; the preview comes entirely from SetBodyPreview on the
        /// message object.
        /// </summary>
        internal override void ApplyMessageValue(RealmWrapper realm, MessageObject o, ICalculateSearchTableSize method)
        {
            o.SetBodyPreview();
        }
    }

}
