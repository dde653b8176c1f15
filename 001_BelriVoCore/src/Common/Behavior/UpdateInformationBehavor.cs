using BelriVo.Core.DataStore;
using BelriVo.Core.Model;

namespace BelriVo.Core.Common.Behavior
{
    public class UpdateInformationBehavor : AbstractUpdateInformationBehavior
    {
        #region IUpdateInformationBehavior impl
        protected override string BaseUrl { get; } = "http://example.com/";
        #endregion
    }
}
