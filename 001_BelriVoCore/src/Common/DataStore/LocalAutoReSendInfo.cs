/*
 * Adapts an AutoReSendInfoData record to IAutoReSendInfo, reading each property from the record on
 * access. A null record is allowed: the numeric properties then give -1, SendType gives
 * SEND_TYPE_NONE and SequenceNumber gives null.
 */
using BelriVo.Core.Data;
using BelriVo.Core.DataStore;
using BelriVo.Core.Utility;

namespace BelriVo.Core.Common.DataStore
{
    public class LocalAutoReSendInfo : IAutoReSendInfo
    {
        private AutoReSendInfoData _autoReSendInfoData { get; }

        public LocalAutoReSendInfo(AutoReSendInfoData data)
        {
            _autoReSendInfoData = data;
        }

        public long MessageId => _autoReSendInfoData?.MessageId ?? -1;

        public long RegisteredTime => _autoReSendInfoData?.RegisteredTime ?? -1;

        public int RetryCount => _autoReSendInfoData?.RetriesNum ?? -1;

        public int JobId => _autoReSendInfoData?.JobId ?? -1;

        /// <summary>
        /// The record's raw send type is mapped through SendTypeUtil only when a record exists.
        /// </summary>
        public SendType SendType => _autoReSendInfoData == null ? SendType.SEND_TYPE_NONE : SendTypeUtil.ToSendType(_autoReSendInfoData.SendType);

        public string SequenceNumber => _autoReSendInfoData?.SequenceNumber;

        /// <summary>
        /// Returns the wrapped record itself, which may be null.
        /// </summary>
        public AutoReSendInfoData ToAutoReSendInfoData()
        {
            return _autoReSendInfoData;
        }
    }
}
