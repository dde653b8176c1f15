/*
 * Turns the no-fullscreen IME flag on or off on a text view's editor options.
 */
using Android.Views.InputMethods;
using Android.Widget;

namespace BelriVo.Core.Droid.Renderers
{
	public static class RendererUtility
	{
		// https://stackoverflow.com/questions/21996701/
		private const int FlagNoFullscreen = 0x2000000;

		public static void DisableImeFullscreen(TextView view)
		{
			view.ImeOptions |= (ImeAction)FlagNoFullscreen;
		}

		public static void EnableImeFullscreen(TextView view)
		{
			// Clears only that bit, leaving the action and other flags unchanged.
			view.ImeOptions &= ~(ImeAction)FlagNoFullscreen;
		}
	}
}
