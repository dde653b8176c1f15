namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    /// <summary>
    /// One information sender address of the common update data.
    /// </summary>
    public class ResponseJsonInfoAddressObject
    {
        public string Address { get; set; }
    }
}
