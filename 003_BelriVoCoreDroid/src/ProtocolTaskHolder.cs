/*
 * Process-wide registry of ProtocolTasks keyed by job id, shared by ProtocolTaskExecutorWorker's
 * Start, DoWork and OnStopped. Each holder carries the task, a one-count latch the starter waits
 * on, and the exception the task raised, if any. The static methods look holders up in a
 * ConcurrentDictionary and return false or null when the id is absent.
 */
using BelriVo.Core.Protocol;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace BelriVo.Core.Droid
	{
	public class ProtocolTaskHolder
		{
		#region Static

		private const string LogTag = nameof(ProtocolTaskHolder);

		private static readonly ConcurrentDictionary<string, ProtocolTaskHolder> ProtocolTasks =
			new ConcurrentDictionary<string, ProtocolTaskHolder>();

		#endregion

		#region Property

		public ProtocolTask Task { get; }

		/// <summary>
		/// Starts at one, so a single Signal releases the waiter; a second Signal on the same
		/// holder throws because the count is already zero.
		/// </summary>
		public CountdownEvent Latch { get; }

		public Exception Exception { get; private set; }

		#endregion

		#region Constructor

		public ProtocolTaskHolder(ProtocolTask task)
			{
			Task = task;
			Latch = new CountdownEvent(1);
			}

		#endregion

		#region Static Method

		// key は Guid 文字列、Value に ProtocolTaskHolder を追加する。
		// 注意：登録に失敗した場合は呼び出し元で登録した protocolTask を処理する必要がある。
		public static (string jobId, ProtocolTaskHolder protocolTaskHolder) Add(ProtocolTask protocolTask)
			{
			// The "N" format gives 32 hex digits without hyphens.
			string jobId = Guid.NewGuid().ToString("N");

			var protocolTaskHolder = new ProtocolTaskHolder(protocolTask);
			if (ProtocolTasks.TryAdd(jobId, protocolTaskHolder))
				{
				return (jobId, protocolTaskHolder);
				}

			// On a key collision, the holder is returned with an empty id and is not stored.
			return ("", protocolTaskHolder);
			}

		public static ProtocolTask Find(string jobId)
			{
			if (ProtocolTasks.TryGetValue(jobId, out ProtocolTaskHolder protocolTaskHolder))
				{
				return protocolTaskHolder.Task;
				}

			// 見つからない
			return null;
			}

		public static bool Remove(string jobId)
			{
			if (ProtocolTasks.TryRemove(jobId, out var _))
				{
				return true;
				}

			return false;
			}

		public static bool Signal(string jobId)
			{
			if (ProtocolTasks.TryGetValue(jobId, out var protocolTaskHolder))
				{
				protocolTaskHolder.Latch.Signal();
				return true;
				}

			return false;
			}

		public static bool SetException(string jobId, Exception e)
			{
			if (ProtocolTasks.TryGetValue(jobId, out var protocolTaskHolder))
				{
				// DoWork sets this before Signal, so the waiter reads it after the latch opens.
				protocolTaskHolder.Exception = e;
				return true;
				}

			return false;
			}

		#endregion
		}
	}
