namespace BelriVo.Core.Data
{
    /// <summary>
    /// Lets every found message through.
    /// </summary>
    internal class DefaultSearchResultFilter : ISearchResultFilter
    {
        public bool Contains(MessageObject obj)
        {
            return true;
        }
    }
}
