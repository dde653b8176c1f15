namespace BelriVo.Core.UI.Models
{
    /// <summary>
    /// String identifiers for the supported account kinds.
    /// </summary>
    public class AccountCreationType
    {
        /// <summary>
        ///     Imap account
        /// </summary>
        public const string Imap = "Imap";

        /// <summary>
        ///     Gmail account
        /// </summary>
        public const string Gmail = "Gmail";
    }
}
