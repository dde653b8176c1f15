using System;
using System.Threading;

namespace BelriVo.Core.Common.Utility
{
	/// <summary>Lock for a ReaderWriterLockSlim (should be used with 'using' to automatically release the lock)</summary>
	public class WriteLock : IDisposable
	{
		private const string LOG_TAG = nameof(WriteLock);

		/// <summary>
		/// Every instance must be disposed exactly once on the thread that entered, or
		/// ExitWriteLock throws.
		/// </summary>
		private readonly ReaderWriterLockSlim _lock;
		private string _message;

		/// <summary>Acquires a writer lock (for ReaderWriterLockSlim).</summary>
		/// <param name="obj">ReaderWriterLockSlim on which to obtain the lock</param>
		/// <param name="message">Lock message</param>
		public WriteLock(ReaderWriterLockSlim obj, string message = null)
		{
			_lock = obj;
			_message = message;

			// Blocks until no other reader or writer holds the lock.
			_lock.EnterWriteLock();
		}

		public void Dispose()
		{
			_lock.ExitWriteLock();
		}
	}
}
