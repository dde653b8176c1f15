using System.Collections.Generic;
using BelriVo.Core.Data.Models.Tasks;

namespace BelriVo.Core.Data.Models.Data
{
    /// <summary>
    /// Collects one realm updater per call, in call order, for the message given.
    /// </summary>
    internal class LocalDataServiceMessageUpdaterContainerBuilder : ILocalDataServiceMessageUpdaterContainerBuilder
    {
        private long _messageId { get; }
        private List<IMessageUpdater> _updaters { get; } = new List<IMessageUpdater>();
        private List<AddressData> _to { get; set; }
        private List<AddressData> _cc { get; set; }
        private List<AddressData> _bcc { get; set; }

        internal LocalDataServiceMessageUpdaterContainerBuilder(long messageId)
        {
            _messageId = messageId;
        }

        private ILocalDataServiceMessageUpdaterContainerBuilder Add(IMessageUpdater updater)
        {
            _updaters.Add(updater);
            return this;
        }

        public ILocalDataServiceMessageUpdaterContainerBuilder Date(long value) => Add(new RealmMessageDateUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder Subject(string value) => Add(new RealmMessageSubjectUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder From(AddressData value) => Add(new RealmMessageFromUpdater(value));

        /// <summary>
        /// Recipients gather per kind; at Build each gathered kind replaces the stored list.
        /// </summary>
        public ILocalDataServiceMessageUpdaterContainerBuilder AddTo(AddressData value) => AddRangeTo(new[] { value });
        public ILocalDataServiceMessageUpdaterContainerBuilder AddRangeTo(IList<AddressData> value) { (_to = _to ?? new List<AddressData>()).AddRange(value); return this; }
        public ILocalDataServiceMessageUpdaterContainerBuilder AddCc(AddressData value) => AddRangeCc(new[] { value });
        public ILocalDataServiceMessageUpdaterContainerBuilder AddRangeCc(IList<AddressData> value) { (_cc = _cc ?? new List<AddressData>()).AddRange(value); return this; }
        public ILocalDataServiceMessageUpdaterContainerBuilder AddBcc(AddressData value) => AddRangeBcc(new[] { value });
        public ILocalDataServiceMessageUpdaterContainerBuilder AddRangeBcc(IList<AddressData> value) { (_bcc = _bcc ?? new List<AddressData>()).AddRange(value); return this; }

        public ILocalDataServiceMessageUpdaterContainerBuilder AddressHash(string value) => Add(new RealmMessageAddressHashUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder HeaderMessageId(string value) => Add(new RealmMessageHeaderMessageIdUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder ReferMessageId(long value) => Add(new RealmMessageReferMessageIdUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder IsBodyStructureReceived(bool value) => Add(new RealmIsBodyStructureReceivedUpdater(value));

        /// <summary>
        /// The body also becomes the message's search text, and the preview is made again from it.
        /// </summary>
        public ILocalDataServiceMessageUpdaterContainerBuilder BodyData(string value)
        {
            Add(new RealmMessageBodyDataUpdater(value));
            Add(new RealmMessageHtmlInnerTextUpdater(value));
            return Add(new RealmMessageBodyPreviewUpdater());
        }

        public ILocalDataServiceMessageUpdaterContainerBuilder BodySize(int value) => Add(new RealmMessageBodySizeUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder BodyEncoding(int value) => Add(new RealmMessageBodyEncodingUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder IsBodyBroken(bool value) => Add(new RealmMessageIsBodyBrokenUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder IsBodyBrokenTail(bool value) => Add(new RealmMessageIsBodyBrokenTailUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder IsBodyReceived(bool value) => Add(new RealmMessageIsBodyReceivedUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder BodyOriginalData(byte[] value) => Add(new RealmMessageBodyOriginDataUpdater(value));
        public ILocalDataServiceMessageUpdaterContainerBuilder BodyLocation(byte[] value) => Add(new RealmMessageBodyLocationUpdater(value));

        public MessageUpdateContainer Build()
        {
            var updaters = new List<IMessageUpdater>(_updaters);
            if (_to != null) updaters.Add(new RealmMessageToUpdater(_to));
            if (_cc != null) updaters.Add(new RealmMessageCcUpdater(_cc));
            if (_bcc != null) updaters.Add(new RealmMessageBccUpdater(_bcc));
            return new MessageUpdateContainer(_messageId, updaters);
        }
    }
}
