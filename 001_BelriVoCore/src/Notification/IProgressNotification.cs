/*
 * Show takes the maximum, Update the amount processed, and Close ends it; it is also IDisposable.
 */
using System;

namespace BelriVo.Core.Notification {
	public interface IProgressNotification : IDisposable {
		void Show(double maxProgress);

		void Update(double processingAmount);

		void Close();

		double ElapsedTime();
	}
}
