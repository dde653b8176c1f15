using System.Linq;
using System.Threading.Tasks;
using BelriVo.Core.DataStore;
using BelriVo.Core.UI.Utility;

namespace BelriVo.Core.UI
{
    public static class UpdatedMessageChecker
    {
        /// <summary>
        /// Determine if the subject of the message have been modified
        /// </summary>
        /// <returns> true if the subject of the message hasn't been modified , false if it's not</returns>
        public static bool EqualsSubject(this IMessage message, IMessage comparisonMessage)
        {
            return comparisonMessage.Subject == message.Subject;
        }

        /// <summary>
        /// Determine if the flag of the message have been modified
        /// </summary>
        /// <returns> true if the flag of the message hasn't been modified , false if it's not</returns>
        public static bool EqualsFlag(this IMessage message, IMessage comparisonMessage)
        {
            return comparisonMessage.Flag == message.Flag;
        }

        /// <summary>
        /// Determine if the sender of the message have been modified
        /// </summary>
        /// <returns> true if the sender of the message hasn't been modified , false if it's not</returns>
        public static bool EqualsFrom(this IMessage message, IMessage comparisonMessage)
        {

            // Only the display names derived from the addresses are compared, so a changed address
            // with the same display name still counts as unchanged.
            return MessageUtility.GetDisplayNameFromAddress(comparisonMessage.From) == MessageUtility.GetDisplayNameFromAddress(message.From);
        }

        /// <summary>
        /// Determine if the sender and recipient addresses of the message have been modified
        /// </summary>
        /// <returns> true if the addresses of the message haven't been modified , false if they have</returns>
        public static bool EqualsAddress(this IMessage message, IMessage comparisonMessage)
        {
            // Unlike EqualsFrom, this compares the raw address and display name, and throws if
            // either From is null.
            if (comparisonMessage.From.Address != message.From.Address || comparisonMessage.From.DisplayName != message.From.DisplayName)
            {
                return false;
            }

            // To, Cc and Bcc must each match separately, so moving an address from To to Cc counts
            // as a change.
            if (!message.To.EqualsAddress(comparisonMessage.To) ||
                !message.Cc.EqualsAddress(comparisonMessage.Cc) ||
                !message.Bcc.EqualsAddress(comparisonMessage.Bcc))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determine if the address list of the message have been modified
        /// </summary>
        /// <returns> true if the address list of the message has not been modified , false if it's not</returns>
        public static bool EqualsAddress(this AddressList addressList, AddressList comparisonAddressList)
        {
            // Lists of different length differ without checking entries.
            if (comparisonAddressList.Count() != addressList.Count())
            {
                return false;
            }

            // Entries are compared by position, so the same addresses in another order count as
            // modified.
            for (int i = 0; i < comparisonAddressList.Count(); ++i)
            {
                if (comparisonAddressList[i].Address != addressList[i].Address || comparisonAddressList[i].DisplayName != addressList[i].DisplayName)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determine if the body of the message have been modified
        /// </summary>
        /// <returns> true if the body of the message hasn't been modified , false if it's not</returns>
        public static async Task<bool> EqualsBody(this IMessage message, IMessage comparisonMessage)
        {
            // The variable names are swapped relative to their sources, which does not affect the
            // equality result.
            var messageBodyText = await comparisonMessage.GetBodyDataAsync();
            var comparisonMessageBodyText = await message.GetBodyDataAsync();

            return messageBodyText == comparisonMessageBodyText;
        }

        /// <summary>
        /// Determine if the body of the message have been modified
        /// </summary>
        /// <returns> true if the body of the message hasn't been modified , false if it's not</returns>
        public static async Task<bool> EqualsBody(this IMessage message, string comparisonBodyData)
        {
            var messageBodyText = comparisonBodyData;
            var comparisonMessageBodyText = await message.GetBodyDataAsync();

            // Two null bodies compare as equal here.
            return string.Equals(messageBodyText, comparisonMessageBodyText);
        }

        /// <summary>
        /// Determine if the attachment list of the message have been modified
        /// </summary>
        /// <returns> true if the attachment list of the message hasn't been modified , false if it's not</returns>
        public static bool EqualsAttachement(this IMessage message, IMessage comparisonMessage)
        {
            return comparisonMessage.Attachment.EqualsAttachement(message.Attachment);
        }

        /// <summary>
        /// Determine if the attachment list of the message have been modified
        /// </summary>
        /// <returns> true if the attachment list of the message hasn't been modified , false if it's not</returns>
        public static bool EqualsAttachement(this AttachmentList attachmentList, AttachmentList comparisonAttachmentList)
        {
            // Equal counts plus every comparison attachment finding a match by Url means duplicate
            // Urls on one side can still pass.
            if (comparisonAttachmentList.Count() != attachmentList.Count())
            {
                return false;
            }

            foreach (var comparisonAttachment in comparisonAttachmentList)
            {
                // Attachments are matched by Url rather than position, so reordering alone is not
                // a change.
                IAttachment attachment = attachmentList.FirstOrDefault(arg => comparisonAttachment.Url.Equals(arg.Url));

                if (attachment is null)
                {
                    return false;
                }
                // A matching Url is not enough; the received state and type must also agree.
                if (comparisonAttachment.IsReceived != attachment.IsReceived)
                {
                    return false;
                }

                if (comparisonAttachment.Type != attachment.Type)
                {

                    return false;
                }
            }
            return true;
        }
    }
}
