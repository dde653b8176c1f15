/*
 * Base response model that keeps a wrapped response object, set once in the constructor and
 * readable only by subclasses.
 */
namespace BelriVo.Core.Common.UpdateNotification.ResponseModels
{
    public class ResponseJsonBaseObject : IResponseJsonObject
    {
        protected IResponseJsonObject ResponeObject { get; }

        public ResponseJsonBaseObject(IResponseJsonObject baseResponseJson)
        {
            ResponeObject = baseResponseJson;
        }
    }
}
