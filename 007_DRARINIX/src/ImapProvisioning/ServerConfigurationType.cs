/*
 * Lists the server configurations that can be chosen, with each value's meaning in its summary.
 */
namespace DRARINIX.ImapProvisioning
{
    public enum ServerConfigurationType
    {
        /// <summary>未指定。</summary>
        None = 0,

        /// <summary>本番。</summary>
        Production = 1,

        /// <summary>検証。</summary>
        Development
    }
}
