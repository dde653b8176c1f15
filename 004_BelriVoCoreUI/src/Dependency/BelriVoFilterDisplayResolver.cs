namespace BelriVo.Core.UI.Dependency
{
    /// <summary>
    /// The plain BelriVo client has no built-in filters: every filter shows its own name and
    /// sorts after the defaults a product may add.
    /// </summary>
    public class BelriVoFilterDisplayResolver : IFilterDisplayResolver
    {
        public string GetDisplayName(IFilter filter)
        {
            return filter.FilterName;
        }

        public bool IsDefaultFilter(IFilter filter)
        {
            return false;
        }

        public int GetDefaultFilterOrderKey(IFilter filter)
        {
            return int.MaxValue;
        }
    }
}
