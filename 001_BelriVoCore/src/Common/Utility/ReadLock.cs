using System;
using System.Threading;

namespace BelriVo.Core.Common.Utility
{
	/// <summary>Lock for a ReaderWriterLockSlim (should be used with 'using' to automatically release the lock)</summary>
	public class ReadLock : IDisposable
	{
		private const string LOG_TAG = nameof(ReadLock);

		/// <summary>
		/// Every instance must be disposed exactly once on the thread that entered, or ExitReadLock
		/// throws.
		/// </summary>
		private readonly ReaderWriterLockSlim _lock;
		private string _message;

		/// <summary>Acquires a reader lock (for ReaderWriterLockSlim).</summary>
		/// <param name="obj">ReaderWriterLockSlim on which to obtain the lock</param>
		/// <param name="message">Lock message</param>
		public ReadLock(ReaderWriterLockSlim obj, string message = null)
		{
			_lock = obj;
			_message = message;

			// Blocks until the read lock is held; recursion rules come from how the lock was
			// constructed.
			_lock.EnterReadLock();
		}

		public void Dispose()
		{
			_lock.ExitReadLock();
		}
	}
}
