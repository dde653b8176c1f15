/*
 * Default application settings: banner ads on, no default font size, file scheme off and no
 * attempt to resize attachments. Each member is virtual, so a derived configuration can change it.
 */
namespace BelriVo.Core.Common.Config
{
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        public virtual bool IsEnableBannarAd { get; } = true;

        public virtual int? DefaultFontSize
        {
            get { return null; }
        }

        public virtual bool IsEnableFileScheme
        {
            get { return false; }
        }

        public virtual bool TryResizedAttachement
        {
            get { return false; }
        }
    }
}
