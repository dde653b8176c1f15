/*
 * Read-only app switches; DefaultFontSize is nullable, so it may be absent.
 */
namespace BelriVo.Core.Common.Config {
	public interface IApplicationConfiguration
	{
		int? DefaultFontSize { get; }
		bool IsEnableFileScheme { get; }
		bool TryResizedAttachement { get; }
		bool IsEnableBannarAd { get; }
	}
}
