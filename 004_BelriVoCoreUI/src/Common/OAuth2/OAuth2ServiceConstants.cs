namespace BelriVo.Core.Common.OAuth2
{
    /// <summary>
    /// Service types under which the OAuth2 client factories are registered.
    /// </summary>
    public static class OAuth2ServiceConstants
    {
        public const string Gmail = "gmail";
    }
}
