namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    /// <summary>
    /// One defined profile icon of the common update data: the address it is for and its image.
    /// </summary>
    public class ResponseJsonProfileIconObject
    {
        public string Address { get; set; }

        public string Url { get; set; }

        public long LastModified { get; set; }
    }
}
