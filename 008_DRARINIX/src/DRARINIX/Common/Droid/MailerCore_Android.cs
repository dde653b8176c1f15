using DRARINIX.MImap.Droid;

namespace DRARINIX.Common.Droid
{
    /// <summary>
    /// JpAndroid platform depended MailerCore implements
    /// </summary>
    public class MailerCore_Android : MailerCore
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MailerCore_Android()
        {
        }
    }
}
