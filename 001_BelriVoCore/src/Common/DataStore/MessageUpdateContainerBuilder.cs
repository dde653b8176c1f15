/*
 * Provides a fluent builder for message update containers on top of an
 * ILocalDataServiceMessageUpdaterContainerBuilder. Each setter passes its value to the wrapped
 * builder and returns this. Setters that take addresses first turn IAddress values into
 * AddressData through ToAddressData. Build wraps the wrapped builder's result in a
 * LocalMessageUpdateContainer. All pending state lives in the wrapped builder, and this class adds
 * no required call order of its own.
 */
using System.Collections.Generic;
using System.Linq;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data;
using BelriVo.Core.Data.Models.Data;
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.DataStore
{
    public class MessageUpdateContainerBuilder
    {
        /// <summary>
        /// The only state: every setter writes through to it, and Build reads from it.
        /// </summary>
        private ILocalDataServiceMessageUpdaterContainerBuilder _localBuilder { get; }

        public MessageUpdateContainerBuilder(ILocalDataServiceMessageUpdaterContainerBuilder builder)
        {
            _localBuilder = builder;
        }

        public MessageUpdateContainerBuilder Date(long value)
        {
            _localBuilder.Date(value);
            return this;
        }

        public MessageUpdateContainerBuilder Subject(string value)
        {
            _localBuilder.Subject(value);
            return this;
        }

        /// <summary>
        /// A null address is passed on as null without conversion, so the wrapped builder decides
        /// how to treat it.
        /// </summary>
        public MessageUpdateContainerBuilder From(IAddress value)
        {
            _localBuilder.From(value?.ToAddressData());
            return this;
        }

        /// <summary>
        /// Adds a single To recipient; as with From, a null address is passed on unconverted.
        /// </summary>
        public MessageUpdateContainerBuilder AddTo(IAddress value)
        {
            _localBuilder.AddTo(value?.ToAddressData());
            return this;
        }

        /// <summary>
        /// A null list is passed on as null. Otherwise each element is converted and ToList builds
        /// a new list, so later changes to the caller's list do not reach the builder.
        /// </summary>
        public MessageUpdateContainerBuilder AddRangeTo(IList<IAddress> values)
        {
            _localBuilder.AddRangeTo(values?.Select(arg => arg.ToAddressData()).ToList());
            return this;
        }

        public MessageUpdateContainerBuilder AddCc(IAddress value)
        {
            _localBuilder.AddCc(value?.ToAddressData());
            return this;
        }

        /// <summary>
        /// Same conversion as AddRangeTo, for Cc recipients.
        /// </summary>
        public MessageUpdateContainerBuilder AddRangeCc(IList<IAddress> values)
        {
            _localBuilder.AddRangeCc(values?.Select(arg => arg.ToAddressData()).ToList());
            return this;
        }

        public MessageUpdateContainerBuilder AddBcc(IAddress value)
        {
            _localBuilder.AddBcc(value?.ToAddressData());
            return this;
        }

        /// <summary>
        /// Same conversion as AddRangeTo, for Bcc recipients.
        /// </summary>
        public MessageUpdateContainerBuilder AddRangeBcc(IList<IAddress> values)
        {
            _localBuilder.AddRangeBcc(values?.Select(arg => arg.ToAddressData()).ToList());
            return this;
        }

        public MessageUpdateContainerBuilder AddressHash(string value)
        {
            _localBuilder.AddressHash(value);
            return this;
        }

        public MessageUpdateContainerBuilder HeaderMessageId(string value)
        {
            _localBuilder.HeaderMessageId(value);
            return this;
        }

        /// <summary>
        /// Takes a numeric id, while HeaderMessageId takes the header's string value.
        /// </summary>
        public MessageUpdateContainerBuilder ReferMessageId(long value)
        {
            _localBuilder.ReferMessageId(value);
            return this;
        }

        public MessageUpdateContainerBuilder IsBodyStructureReceived(bool value)
        {
            _localBuilder.IsBodyStructureReceived(value);
            return this;
        }

        public MessageUpdateContainerBuilder BodyData(string value)
        {
            _localBuilder.BodyData(value);
            return this;
        }

        public MessageUpdateContainerBuilder BodySize(int value)
        {
            _localBuilder.BodySize(value);
            return this;
        }

        public MessageUpdateContainerBuilder BodyEncoding(int value)
        {
            _localBuilder.BodyEncoding(value);
            return this;
        }

        public MessageUpdateContainerBuilder IsBodyBroken(bool value)
        {
            _localBuilder.IsBodyBroken(value);
            return this;
        }

        public MessageUpdateContainerBuilder IsBodyBrokenTail(bool value)
        {
            _localBuilder.IsBodyBrokenTail(value);
            return this;
        }

        public MessageUpdateContainerBuilder IsBodyReceived(bool value)
        {
            _localBuilder.IsBodyReceived(value);
            return this;
        }

        /// <summary>
        /// The byte array is passed to the wrapped builder as given.
        /// </summary>
        public MessageUpdateContainerBuilder BodyOriginalData(byte[] value)
        {
            _localBuilder.BodyOriginalData(value);
            return this;
        }

        public MessageUpdateContainerBuilder BodyLocation(byte[] value)
        {
            _localBuilder.BodyLocation(value);
            return this;
        }

        /// <summary>
        /// Each call runs the wrapped builder's Build again and wraps that result.
        /// </summary>
        public IMessageUpdateContainer Build()
        {
            return new LocalMessageUpdateContainer(_localBuilder.Build());
        }
    }
}
