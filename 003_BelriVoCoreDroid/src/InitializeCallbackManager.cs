/*
 * Runs callbacks once initialization is reported. Callbacks registered before CompletedInitialize
 * are queued and run by it in registration order, while callbacks registered afterwards run at
 * once on the registering thread. The list doubles as the lock object, and both paths run
 * callbacks outside the lock, so a slow callback does not hold up other threads that are
 * registering.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BelriVo.Core.Droid
	{
	public class InitializeCallbackManager
		{

		#region Common Method

		public void RegisterCallback(Action callback)
			{
			Action result = null;
			lock (CallbackList)
				{
				if (Initialized)
					{
					result = callback;
					}
				else
					{
					CallbackList.Add(callback);
					}
				}

			// if()の外、ロック外。
			if (result != null)
				{
				result();
				}
			}

		#endregion

		#region CoreActivity Method

		internal void CompletedInitialize()
			{
			List<Action> backup;
			lock (CallbackList)
				{
				Logging.Logging.DebugR(LogTag, "CompletedInitialize() Set Initialized true");

				Initialized = true;
				// Copying and then clearing under the lock means each queued callback runs once,
				// and a second CompletedInitialize finds an empty list.
				backup = new List<Action>(CallbackList);
				CallbackList.Clear();
				}

			// if()の外、ロック外。
			Logging.Logging.DebugR(LogTag, "CompletedInitialize() Action callback");
			backup.ForEach((m) => { m(); });
			}

		#endregion

		#region Constant

		private const string LogTag = nameof(InitializeCallbackManager);

		#endregion

		#region Property

		internal bool Initialized;

		internal readonly List<Action> CallbackList = new List<Action>();

		#endregion
		}
	}
