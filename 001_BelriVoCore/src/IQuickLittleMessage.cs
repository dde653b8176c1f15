/*
 * Shows text for one of two lengths: SHORT = 0 or LONG = 1.
 */
namespace BelriVo.Core {

	/// <summary>
	/// プラットフォーム依存のSnackbar実装インターフェース
	/// </summary>
	public interface IQuickLittleMessage
	{
		void Show(string text, QuickLittleMessageLength length);
	}

	public enum QuickLittleMessageLength
	{
		SHORT = 0,
		LONG = 1,
	}
}
