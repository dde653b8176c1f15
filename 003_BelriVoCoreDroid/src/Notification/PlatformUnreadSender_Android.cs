/*
 * Chooses the badge senders that suit the device and passes each count to all of them, reporting
 * success only when every sender succeeds.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using BelriVo.Core.Common.Notification;
using BelriVo.Core.Droid.Content;

namespace BelriVo.Core.Droid.Notification
{
	/// <summary>
	/// 通知バッジ用ブロードキャスト処理クラス Android用実装
	/// </summary>
	public class PlatformUnreadSender_Android : IPlatformUnreadSender
	{
		Context _context;
		readonly IList<IPlatformUnreadSender> _senderList;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="context"></param>
		public PlatformUnreadSender_Android(Context context)
		{
			_context = context;
			_senderList = new List<IPlatformUnreadSender>();
			// SDK 25 and below use the broadcast sender. Newer devices use the Huawei provider
			// when the brand is HUAWEI, and the Sony provider otherwise.
			if ((int)Build.VERSION.SdkInt <= 25)
			{
				_senderList.Add(new DefaultUnreadSender(context));
				return;
			}
			if (Build.Brand.ToUpper().Equals(HuaweiUnreadSender.DeviceBrandName))
			{
				_senderList.Add(new HuaweiUnreadSender(context));
			}
			else
			{
				_senderList.Add(new SonyUnreadSender(context));
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="context"></param>
		/// <param name="senderList"></param>
		internal PlatformUnreadSender_Android(Context context, IList<IPlatformUnreadSender> senderList)
		{
			_context = context;
			// Copies the given list, so later changes to the caller's list do not affect this
			// instance.
			_senderList = senderList.ToList();
		}

		/// <inheritdoc />
		public bool SendUnreadMessageCountBroadcast(int unreadCount)
		{
			// ToArray makes every sender run before All checks the results, so one failure does
			// not skip the remaining senders.
			return _senderList.Select(sender => sender.SendUnreadMessageCountBroadcast(unreadCount)).ToArray()
				.All(success => success);
		}
	}
}
