/*
 * Fluent builder for a message update: every setter returns the builder, so calls chain, and Build
 * ends the chain with a MessageUpdateContainer. Instances come from
 * ILocalDataService.GetMessageUpdateContainerBuilder, which takes the message id. The built
 * container is passed to UpdateMessagesAsync inside a list, or alone to UpdateDraftMessageAsync.
 */
using System.Collections.Generic;

namespace BelriVo.Core.Data.Models.Data
{
    public interface ILocalDataServiceMessageUpdaterContainerBuilder
	{
		ILocalDataServiceMessageUpdaterContainerBuilder Date(long value);
		ILocalDataServiceMessageUpdaterContainerBuilder Subject(string value);
		ILocalDataServiceMessageUpdaterContainerBuilder From(AddressData value);

		/// <summary>
		/// Single-address and list forms for To recipients; the Cc and Bcc pairs below have the
		/// same shape.
		/// </summary>
		ILocalDataServiceMessageUpdaterContainerBuilder AddTo(AddressData value);
		ILocalDataServiceMessageUpdaterContainerBuilder AddRangeTo(IList<AddressData> value);

		ILocalDataServiceMessageUpdaterContainerBuilder AddCc(AddressData value);
		ILocalDataServiceMessageUpdaterContainerBuilder AddRangeCc(IList<AddressData> value);

		ILocalDataServiceMessageUpdaterContainerBuilder AddBcc(AddressData value);
		ILocalDataServiceMessageUpdaterContainerBuilder AddRangeBcc(IList<AddressData> value);

		ILocalDataServiceMessageUpdaterContainerBuilder AddressHash(string value);
		ILocalDataServiceMessageUpdaterContainerBuilder HeaderMessageId(string value);
		/// <summary>
		/// Takes a numeric id, unlike the string HeaderMessageId above.
		/// </summary>
		ILocalDataServiceMessageUpdaterContainerBuilder ReferMessageId(long value);
		ILocalDataServiceMessageUpdaterContainerBuilder IsBodyStructureReceived(bool value);
		ILocalDataServiceMessageUpdaterContainerBuilder BodyData(string value);
		ILocalDataServiceMessageUpdaterContainerBuilder BodySize(int value);
		ILocalDataServiceMessageUpdaterContainerBuilder BodyEncoding(int value);
		ILocalDataServiceMessageUpdaterContainerBuilder IsBodyBroken(bool value);
		ILocalDataServiceMessageUpdaterContainerBuilder IsBodyBrokenTail(bool value);
		ILocalDataServiceMessageUpdaterContainerBuilder IsBodyReceived(bool value);
		/// <summary>
		/// Body content has a string setter in BodyData and byte-array setters here and in
		/// BodyLocation.
		/// </summary>
		ILocalDataServiceMessageUpdaterContainerBuilder BodyOriginalData(byte[] value);
		ILocalDataServiceMessageUpdaterContainerBuilder BodyLocation(byte[] value);
        MessageUpdateContainer Build();
    }
}
