namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    public interface IResponseJsonObject
    {
    }
}
