/*
 * Computes the size of the message data to export, stores it as the backup size in the data store,
 * and returns the result intent built by the resolved IExportMessageSizeResultSender. Execute
 * awaits the calculator, writes the size and then calls NotifyResult. NotifyResult passes along
 * the context and the requesting package and class names that the base action holds.
 */
using Android.App;
using Android.Content;
using Android.Util;
using AndroidX.Work;
using BelriVo.Core.Common.DataStore.LocalStore;
using BelriVo.Core.Data;
using BelriVo.Core.Dependency;
using DRARINIX.Backup;
using System;
using System.Threading.Tasks;
using Unity;

namespace DRARINIX.Common.Droid
{
    public class GetExportMessageSizeAction : AbstractBackupRequestAction
    {
        private VMessageExportSizeResult _vMessageExportSizeResult = null;
        private IVMessageExportSizeCalculator _vMessageExportSize;

        public GetExportMessageSizeAction(Data request) : base(Application.Context, new BelriVo.Core.DataStore.CommonDataStore(), request)
        {
            _vMessageExportSize = new VMessageExportSizeCalculator();
        }

        /// <summary>
        /// Takes the calculator and data store from the caller instead of creating them.
        /// </summary>
        public GetExportMessageSizeAction(Data request, IVMessageExportSizeCalculator vMessageExportSize, BelriVo.Core.DataStore.CommonDataStore store) : base(Application.Context, store, request)
        {
            _vMessageExportSize = vMessageExportSize;
        }


        /// <summary>
        /// Presets the result that NotifyResult sends; no calculator is set by this constructor.
        /// </summary>
        public GetExportMessageSizeAction(Data request, VMessageExportSizeResult vMessageExportSizeResult) : base(Application.Context, new BelriVo.Core.DataStore.CommonDataStore(), request)
        {
            _vMessageExportSizeResult = vMessageExportSizeResult;
        }

        /// <summary>
        /// 保存対象データのサイズを算出し、データストアに保存する
        /// </summary>
        public async Task<Intent> Execute()
        {
            _vMessageExportSizeResult = await _vMessageExportSize.CalcExportVMessageSizeAsync();
            // A null result is treated as unsupported, so nothing is stored and nothing is sent.
            if (_vMessageExportSizeResult == null)
            {
                throw new NotSupportedException();
            }

            var data = new BackupInfoData();
            data.BackupSize = _vMessageExportSizeResult.Size;

            var backupinfo = new LocalBackupInfo(data);

            // The size is saved before any notification goes out, so a receiver that reacts to the
            // broadcast can read the stored value.
            await DataStore.UpdateBackupSizeAsync(backupinfo);

            return NotifyResult();
        }

        public virtual Intent NotifyResult()
        {
            // The sender is resolved on each call, so the registered implementation decides how,
            // and whether, the intent is delivered.
            IExportMessageSizeResultSender sender = DependencyManager.Instance.Container.Resolve<IExportMessageSizeResultSender>();
            Intent result = sender.NotifyResult(Context, PackageName, ClassName, _vMessageExportSizeResult);
            return result;
        }
    }
}
