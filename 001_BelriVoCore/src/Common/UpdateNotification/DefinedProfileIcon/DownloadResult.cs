namespace BelriVo.Core.Common.UpdateNotification.DefinedProfileIcon
{
    /// <summary>
    /// Outcome of an icon download: the code, and the image bytes when it succeeded.
    /// </summary>
    public class DownloadResult
    {
        public ResultCode Code { get; }

        public byte[] Data { get; }

        public DownloadResult(ResultCode code, byte[] data = null)
        {
            Code = code;
            Data = data;
        }
    }
}
