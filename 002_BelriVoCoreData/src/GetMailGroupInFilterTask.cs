/*
 * Builds the newest mail groups of one filter's messages by passing them, newest first, to
 * MailGroupTaskUtil.CreateMailGroupDataList. The work is deferred until subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using BelriVo.Core.Data.Models;

namespace BelriVo.Core.Data
{
    internal class GetMailGroupInFilterTask
    {

        private long _filterId { get; }

        private int _num { get; }

        private int? _performanceThresholdMailNum { get; }

        private long _olderTo { get; }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="filterId">取得するメールグループがあるフィルターID</param>
        /// <param name="num">条件を満たす新しい方から取得する件数</param>
        /// <param name="performanceThresholdMailNum">メール取得の件数がこの件数を超えたらパフォーマンスが下がるので簡易処理を使う、nullの時はデフォルト値</param>
        /// <param name="olderTo">この時刻より前のメールが一致する場合取得しない</param>
        internal GetMailGroupInFilterTask(long filterId, int num, int? performanceThresholdMailNum = null, long olderTo = 0)
        {
            _filterId = filterId;
            _num = num;
            _performanceThresholdMailNum = performanceThresholdMailNum;
            _olderTo = olderTo;

        }

        internal IObservable<MailGroupData> ExecuteRx() =>
            Observable.Defer(() =>
            {
                // Observable.Defer opens the realm only when a subscriber arrives. ToList runs the
                // query and the ToMessageData conversions before the using block disposes the
                // realm. Messages dated before _olderTo are excluded, and a missing filter gives
                // an empty sequence.
                using (var realm = new DefaultRealmFactory().GetInstance())
                {
                    var filterObj = realm.Find<FilterObject>(_filterId);
                    if (filterObj == null)
                    {
                        return new List<MailGroupData>().ToObservable();
                    }

                    return MailGroupTaskUtil.CreateMailGroupDataList(
                            filterObj.Messages.Where(arg => _olderTo <= arg.Date).OrderByDescending(arg => arg.Date), _num, _performanceThresholdMailNum).ToList()
                        .ToObservable();
                }
            });

    }

}
