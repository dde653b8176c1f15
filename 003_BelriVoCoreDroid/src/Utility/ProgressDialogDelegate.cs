/*
 * Shows, updates and closes an Android ProgressDialog described by a ProgressDialogProperty.
 * ShowDialog links the cancel subject to the property's OnCanceled callback and builds the dialog
 * on the main thread; the Cancel button and the dialog's cancel event both push into that subject.
 * UpdateDialog writes the message and progress into the property, so values sent before the dialog
 * exists are used when it is built, and into the dialog while it is showing. HideDialog ends the
 * subscription, dismisses the dialog on the main thread and disposes the dialog holder only
 * afterwards.
 */
using BelriVo.Core.UI.Resources;
using Android.App;
using Android.Content;
using System;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using BelriVo.Core.UI.Utility;
using Xamarin.Forms;

namespace BelriVo.Core.Droid.Utility
{
    internal class ProgressDialogDelegate : IProgressDialogDelegate
    {
        private ProgressDialogProperty _property;
        private ProgressDialogInfo _dialog;
        private IDisposable _observer;
        private bool _disposed;
        private readonly Subject<Unit> _cancel = new Subject<Unit>();

        public ProgressDialogDelegate(ProgressDialogProperty property)
        {
            _property = property;
        }

        public void ShowDialog(Activity activity)
        {
            // With no property or no activity, nothing is subscribed or shown.
            if (_property == null || activity == null)
                return;

            _observer = _cancel.Subscribe(_ => _property.OnCanceled?.Invoke());

            Device.BeginInvokeOnMainThread(() =>
            {
                _dialog = new ProgressDialogInfo();
                var dialog = new ProgressDialog(activity);
                _dialog.Dialog = dialog;

                dialog.SetTitle(_property.Title);
                dialog.SetMessage(_property.Message);

                dialog.SetCanceledOnTouchOutside(_property.AllowCancelOnTouchOutside);
                dialog.SetCancelable(_property.AllowCancel);

                if (_property.ShowProgressBar)
                {
                    dialog.SetProgressStyle(ProgressDialogStyle.Horizontal);
                    dialog.Max = _property.ProgressMax;
                    if (_property.ProgressNumberFormat != null)
                        dialog.SetProgressNumberFormat(_property.ProgressNumberFormat);
                    // A null percent format hides the percentage text.
                    if (_property.HideProgressPercentFormat)
                        dialog.SetProgressPercentFormat(null);

                    // This call is queued behind the running callback, so it runs after Show below
                    // and the IsShowing check passes.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var dialog1 = _dialog?.Dialog;
                        if (dialog1 != null && dialog1.IsShowing)
                            dialog1.Progress = _property.Progress;
                    });
                }

                if (_property.AllowCancel)
                    dialog.SetButton((int)DialogButtonType.Negative, AppResources.Cancel, (sender, e) => ProgressDialogCancelEvent(sender, e));

                // Cancelling with the back key or an outside touch raises CancelEvent, which
                // reaches the same handler as the Cancel button.
                dialog.CancelEvent += ProgressDialogCancelEvent;

                dialog.Show();
            });
        }

        public void UpdateDialog(string message, int progress)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _property.Message = message;
                _property.Progress = progress;

                var dialog = _dialog?.Dialog;
                if (dialog != null && dialog.IsShowing)
                {
                    dialog.SetMessage(message);
                    dialog.Progress = progress;
                }
            });
        }

        public void HideDialog()
        {
            _observer?.Dispose();
            _observer = null;

            // The holder is captured now and disposed only after the main-thread dismissal
            // completes, so it is never disposed while the dialog is still up.
            var hideDialogScheduler = new TaskCompletionSource<bool>();
            var dialog = _dialog;
            Device.BeginInvokeOnMainThread(() =>
            {
                HideDialogIfExist();
                hideDialogScheduler.TrySetResult(true);
            });

            hideDialogScheduler.Task.ContinueWith(_ =>
            {
                dialog?.Dispose();
            });
        }
        
        private void HideDialogIfExist()
        {
            var dialog = _dialog?.Dialog;
            if (dialog != null)
            {
                if (dialog.IsShowing)
                    dialog.Dismiss();

                // Unhooking the handler stops a late cancel from reaching the subject.
                dialog.CancelEvent -= ProgressDialogCancelEvent;
            }
        }

        private void ProgressDialogCancelEvent(object sender, EventArgs e)
        {
            // After disposal, cancel events no longer reach OnCanceled.
            if (_disposed)
                return;

            _cancel.OnNext(Unit.Default);
        }

        /// <summary>
        /// The flag makes every call after the first, whether from Dispose or the finalizer, do
        /// nothing.
        /// </summary>
        protected virtual void DisposeInternal()
        {
            if (!_disposed)
            {
                _disposed = true;
                HideDialogIfExist();

                _dialog?.Dispose();
                _dialog = null;

                _observer?.Dispose();
                _observer = null;
            }
        }

        ~ProgressDialogDelegate()
        {
            DisposeInternal();
        }

        public void Dispose()
        {
            DisposeInternal();
            // The finalizer is skipped because cleanup has already run.
            GC.SuppressFinalize(this);
        }
    }
}
