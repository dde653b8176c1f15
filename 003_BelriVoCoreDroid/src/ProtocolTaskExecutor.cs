using Android.App;
using BelriVo.Core.Protocol;
using BelriVo.Core.UI.Models;
using System;
using System.Threading.Tasks;

namespace BelriVo.Core.Droid
	{
	// 各 Protocol や Reciver など Android 特有の処理を伴う処理からの ProtocolTask の実行を担うクラス。
	public class ProtocolTaskExecutor : IProtocolTaskExecutor
		{
		/// <summary>
		/// Application.Context ties the work to the process, not to an activity. Returns Start's
		/// Task and job id.
		/// </summary>
		public Tuple<Task, string> ExecuteAsync(ProtocolTask protocolTask)
			{
			return ProtocolTaskExecutorWorker.Start(Application.Context, protocolTask);
			}
		}
	}
