/*
 * Immutable pair of a message text and its AdditionalErrorDetailType, set once in the constructor;
 * AdditionalErrorDetailCreater builds one for each protocol error code it maps.
 */
namespace BelriVo.Core.Protocol
{
    public class AdditionalErrorDetail
    {
        public string ErrorDetailMessage
        {
            get;
            private set;
        }

        public AdditionalErrorDetailType ErrorDetailType
        {
            get;
            private set;
        }

        public AdditionalErrorDetail(string errorDetailMessage, AdditionalErrorDetailType errorDetailType)
        {
            this.ErrorDetailMessage = errorDetailMessage;
            this.ErrorDetailType = errorDetailType;
        }
    }
}
