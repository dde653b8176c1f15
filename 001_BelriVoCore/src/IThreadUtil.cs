/*
 * Reports whether the current thread is the main thread.
 */
namespace BelriVo.Core {
	public interface IThreadUtil {
		bool isMainThread();
	}
}
