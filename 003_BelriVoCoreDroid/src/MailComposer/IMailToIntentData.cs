namespace BelriVo.Core.Common.MailComposer
{
    /// <summary>
    /// What a mailto or send intent carried, turned into a draft for the composer.
    /// </summary>
    public interface IMailToIntentData
    {
        IComposerMessageHolder ToMessageHolder();

        /// <summary>
        /// Where the data was parsed from; kept with the data as the parser hands it over.
        /// </summary>
        public class ParseInfo
        {
        }
    }
}
