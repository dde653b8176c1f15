using System;
using System.Diagnostics;
using BelriVo.Core.Logging;

namespace BelriVo.Core.Droid
{
	[System.Security.SecuritySafeCritical]
	public class Logger_Android : LoggerBase
	{
		public const string ObfuscatedTag = "msgclient";

		public override void Debug(string tag, string message, Exception e = null)
		{
		}

		public override void DebugR(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Debug(ObfuscateTag(tag), ObfuscateMessage(ConcatException(message, e)));
		}

		/// <summary>
		/// With Conditional on both DEBUG and TESTING, calls to this helper are compiled in when
		/// either symbol is defined and removed otherwise.
		/// </summary>
		[Conditional("DEBUG")]
		[Conditional("TESTING")]
		static void ActionDebug(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Debug(tag, ConcatException(message, e));
		}

		public override void Error(string tag, string message, Exception e = null)
		{
			// Unlike the R-suffixed methods, errors keep the caller's tag and full text.
			Android.Util.Log.Error(tag, ConcatException(message, e));
		}

		public override void Info(string tag, string message, Exception e = null)
		{
		}

		public override void InfoR(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Info(ObfuscateTag(tag), ObfuscateMessage(ConcatException(message, e)));
		}

		[Conditional("DEBUG")]
		[Conditional("TESTING")]
		static void ActionInfo(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Info(tag, ConcatException(message, e));
		}

		public override void Verbose(string tag, string message, Exception e = null)
		{
		}

		public override void VerboseR(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Verbose(ObfuscateTag(tag), ObfuscateMessage(ConcatException(message, e)));
		}

		[Conditional("DEBUG")]
		[Conditional("TESTING")]
		static void ActionVerbose(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Verbose(tag, ConcatException(message, e));
		}

		public override void Warn(string tag, string message, Exception e = null)
		{
		}

		public override void WarnR(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Warn(ObfuscateTag(tag), ObfuscateMessage(ConcatException(message, e)));
		}

		[Conditional("DEBUG")]
		[Conditional("TESTING")]
		static void ActionWarn(string tag, string message, Exception e = null)
		{
			Android.Util.Log.Warn(tag, ConcatException(message, e));
		}

		/// <summary>
		/// Ignores its argument and returns "l", so R-suffixed lines never carry the message or
		/// exception text.
		/// </summary>
		static string ObfuscateMessage(string message)
		{
			return "l";
		}

		static string ObfuscateTag(string tag)
		{
			return ObfuscatedTag;
		}
	}
}
