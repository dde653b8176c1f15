/*
 * Concrete update-information behavior whose fixed BaseUrl is returned whenever the testing
 * setting is off.
 */
using BelriVo.Core.DataStore;

namespace BelriVo.Core.Common.Behavior
{
    public class UpdateInformationBehavor : AbstractUpdateInformationBehavior
    {
        #region IUpdateInformationBehavior impl
        protected override string BaseUrl { get; } = "http://example.com/";
        #endregion
    }
}
