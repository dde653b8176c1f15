using Android.Content;
using AndroidX.Work;
using BelriVo.Core.Droid.Utility;

namespace DRARINIX.Common.Droid.AutoSend
{
	/// <summary>
	/// A thin WorkManager shell that delegates all work to AutoSendMsgWorkerImp, which is given the
	/// application context and the input data.
	/// </summary>
	public class AutoSendMsgWorker : Worker
	{
		private readonly IWorker _imp = new AutoSendMsgWorkerImp();

		public AutoSendMsgWorker(Context context, WorkerParameters workerParams) : base(context, workerParams)
		{
		}

		public override Result DoWork()
		{
			return _imp.DoWork(ApplicationContext, InputData);
		}

		//-----------------------------------------------------------------------------
		public static void Start(Context context, Intent intent)
		{
			// Enqueuing happens in the implementation class, which builds the request from the
			// intent.
			AutoSendMsgWorkerImp.Start(context, intent);
		}
	}
}
