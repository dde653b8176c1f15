using BelriVo.Core.Behavior;

namespace DRARINIX.Common.Behavior
{
    public interface IDrarinixMessageBehavior : IMessageBehavior
    {
    }
}
