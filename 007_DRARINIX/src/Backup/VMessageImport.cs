/*
 * Front end for one message import, delegating every operation to a VMessageImportImp built in the
 * constructor. ImportMessageAsync runs on the thread pool: it first checks path, account and free
 * space, then, with app screens restricted, runs unzip, settings import, message import and
 * initial sync through the template's TryLock. It returns 0 on success and -1 on failure, and each
 * failure path also reports through a Notify method of the template.
 */
using BelriVo.Core;
using BelriVo.Core.Common.Utility;
using BelriVo.Core.Dependency;
using DRARINIX.Backup.Import;
using System;

namespace DRARINIX.Backup
{
    public class VMessageImport : IVMessageImport
    {
        private IVMessageImportTemplate _imp { get; }

        public VMessageImport(ImportSource source, IVMessageObserver observer, INetworkChecker checker, 
            IVMessagePathChecker pathChecker, IVMessageFileManager fileManager, IVMessageImportOperation operation,
            AccountManager manager,
            BelriVo.Core.Notification.IProgressNotification notification,
            ContentUriHelper.IReader uriReader)
        {
            _imp = new VMessageImportImp(source, observer, checker, pathChecker, fileManager, operation, manager, notification, uriReader);
        }

        /// <summary>
        /// Supplies a new AccountManager when the caller provides none.
        /// </summary>
        public VMessageImport(ImportSource source, IVMessageObserver observer, INetworkChecker checker, IVMessagePathChecker pathChecker, IVMessageFileManager fileManager, IVMessageImportOperation operation, 
            BelriVo.Core.Notification.IProgressNotification notification,
            ContentUriHelper.IReader uriReader) :
            this(source, observer, checker, pathChecker, fileManager, operation, new AccountManager(), notification, uriReader)
        {
        }

        public void Cancel()
        {
            _imp.Cancel();
        }

        public void NotifyStartCancel(string value = null)
        {
            _imp.NotifyStartCancel(value);
        }

        public void Dispose()
        {
            _imp.Dispose();
        }

        public System.Threading.Tasks.Task<int> ImportMessageAsync()
        {
            return System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    int result = await PrepareImportMessageInternalAsync();
                    if (result != 0)
                    {
                        return result;
                    }

                    // The closure captures result and overwrites it when the lambda runs, so the
                    // value returned below comes from ImportMessageInternalAsync.
                    Action importProc = () =>
                    {
                        result = TaskUtil.GetResult(() => ImportMessageInternalAsync());
                    };

                    // Screens are restricted only after the checks pass, and the finally block
                    // puts the state back to None on every exit, including early returns and
                    // exceptions.
                    DrarinixOperationRestrictManager.OperationRestrictState = RestrictState.RestrictDisplayAppScreen;

                    // A false TryLock is reported as the start of a cancel and ends with -1.
                    if (!_imp.TryLock(importProc))
                    {
                        _imp.NotifyStartCancel();
                        return -1;
                    }

                    return result;
                }
                catch (Exception error)
                {
                    // An exception reaching here is reported and mapped to -1 instead of faulting
                    // the returned task.
                    _imp.NotifyError(error);
                    return -1;
                }
                finally
                {
                    DrarinixOperationRestrictManager.OperationRestrictState = RestrictState.None;
                }
            });
        }

        internal async System.Threading.Tasks.Task<int> PrepareImportMessageInternalAsync()
        {
            if (!await _imp.ValidatePathAsync())
            {
                _imp.NotifyInvalidPath();
                return -1;
            }

            if(!await _imp.ExistsAccountAsync())
            {
                _imp.NotifyNotExistsAccount();
                return -1;
            }

            var check = await _imp.CheckVMessageSizeAsync();
            // Only StorageFull stops the import; CannotGetSize and ZipFileTooLarge fall through to
            // the success return.
            if (check != CheckVMessageSizeResult.OK)
            {
                if (check == CheckVMessageSizeResult.StorageFull)
                {
                    _imp.NotifyError(check);
                    return -1;
                }
            }

            return 0;
        }

        internal async System.Threading.Tasks.Task<int> ImportMessageInternalAsync()
        {
            // The steps run strictly in sequence; an exception in any step skips the rest,
            // including NotifyComplete.
            await _imp.UnZipAsync();
            await _imp.ImportSetting();
            await _imp.ImportMessage();
            await _imp.DoInitialSync();
            _imp.NotifyComplete();
            return 0;
        }
    }
}
