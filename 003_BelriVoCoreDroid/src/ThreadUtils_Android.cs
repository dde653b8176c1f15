/*
 * Reports whether the calling thread is Android's main thread by comparing its looper with the
 * main looper.
 */
using Android.OS;

namespace BelriVo.Core.Droid
{
	public class ThreadUtils_Android : IThreadUtil
	{
		public bool isMainThread()
		{
			return Looper.MyLooper() == Looper.MainLooper;
		}
	}
}
