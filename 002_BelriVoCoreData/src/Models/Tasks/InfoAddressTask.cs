/*
 * Replaces and reads the stored list of info addresses. The create task removes every stored entry
 * and adds one object per given string in a single write transaction, so after commit the store
 * holds exactly the given list. The get task returns the stored address strings as a plain list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BelriVo.Core.Data.Models.Objects;

namespace BelriVo.Core.Data.Models.Tasks
{
    internal class CreateInfoAddressListTask
    {
        private readonly List<string> _infoAddressDataList = new List<string>();

        public CreateInfoAddressListTask(IEnumerable<string> data)
        {
            // AddRange enumerates the input here, so later changes to the caller's sequence do not
            // affect what is written.
            _infoAddressDataList.AddRange(data);
        }

        internal Task<bool> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // 重い処理
                return Execute();
            });
        }

        internal bool Execute()
        {
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {
                using (var trans = realmWrapper.BeginWrite())
                {
                    realmWrapper.RemoveAll<InfoAddressObject>();
                    foreach (var data in _infoAddressDataList)
                    {
                        realmWrapper.Add(new InfoAddressObject(data), update: false);
                    }
                    trans.Commit();
                    // Returns true only after the commit; any failure surfaces as an exception, so
                    // this method never returns false.
                    return true;
                }
            }
        }
    }

    internal class GetInfoAddressListTask
    {
        internal Task<IList<string>> ExecuteAsync()
        {
            return Task.Run(() =>
            {
                // 重い処理
                return Execute();
            });
        }

        internal IList<string> Execute()
        {
            using (var realmWrapper = new DefaultRealmFactory().GetInstance())
            {
                // ToList loads the objects before the projection, so the strings are read while
                // the Realm instance is still open.
                return realmWrapper.All<InfoAddressObject>()
                    .ToList()
                    .Select(m => m.InfoAddress)
                    .ToList();
            }
        }
    }
}
