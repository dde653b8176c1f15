/*
 * Bridges Xamarin.Forms progress-dialog messages to native Android dialogs. A shared instance
 * subscribes to MessagingCenter, and each message from a CommonProgressDialog sender shows,
 * updates or hides a native dialog delegate keyed by that sender in a locked map. Activity
 * lifecycle calls hide every tracked dialog on pause and show them again on the resumed activity.
 * Dispose hides and disposes all tracked dialogs and unsubscribes. ProgressDialogInfo is a small
 * disposable holder for a native ProgressDialog.
 */
using System;
using System.Collections.Generic;
using Android.App;
using BelriVo.Core.UI.Utility;
using Xamarin.Forms;
using static Android.App.ProgressDialog;

namespace BelriVo.Core.Droid.Utility
{
    public class ProgressDialogUtility_Android : IDisposable
    {

        /// <summary>
        /// Shared instance; Subscribe must be called before any message reaches it.
        /// </summary>
        public static readonly ProgressDialogUtility_Android Instance = new ProgressDialogUtility_Android();

        private Activity _activity = null;
        private bool _disposed = false;
        /// <summary>
        /// Keyed by the Forms-side dialog object, so each CommonProgressDialog has at most one
        /// native dialog; every access below locks this map.
        /// </summary>
        internal readonly Dictionary<CommonProgressDialog, IProgressDialogDelegate>
            _progressKeyMap = new Dictionary<CommonProgressDialog, IProgressDialogDelegate>();


        internal ProgressDialogUtility_Android()
        {

        }
        
        [System.Security.SecuritySafeCritical]
        public void Subscribe()
        {
            // Only messages sent by a CommonProgressDialog under this key reach the handler; an
            // operation other than Show, Hide or Update throws ArgumentException.
            MessagingCenter.Subscribe<CommonProgressDialog, ProgressDialogMessage>(
                this,
                "ProgressDialogMessageKey",
                (CommonProgressDialog sender, ProgressDialogMessage message) =>
                {
                    switch (message.Operation)
                    {
                        case CommonProgressDialog.Operation.Show:
                            {
                                ShowDialog(sender, message.ProgressDialogProperty);
                            }
                            break;
                        case CommonProgressDialog.Operation.Hide:
                            {
                                HideDialog(sender);
                            }
                            break;
                        case CommonProgressDialog.Operation.Update:
                            {
                                UpdateDialog(sender, message.ProgressDialogProperty);
                            }
                            break;
                        default:
                            {
                                throw new ArgumentException();
                            }
                    }
                });
        }
        
        [System.Security.SecuritySafeCritical]
        public void NotifyActivityResumed(Activity activity)
        {
            // Stored before re-showing so later ShowDialog calls also target this activity.
            _activity = activity;
            lock (_progressKeyMap)
            {
                // Entries stay in the map across pause and resume, so every tracked dialog is
                // shown again on the new activity.
                foreach (var (_, value) in _progressKeyMap)
                {
                    value.ShowDialog(_activity);
                }
            }
        }
        
        [System.Security.SecuritySafeCritical]
        public void NotifyActivityPaused()
        {
            lock (_progressKeyMap)
            {
                foreach (var (_, value) in _progressKeyMap)
                {
                    value.HideDialog();
                }
            }
            // Cleared after hiding, so a Show while paused passes a null activity to the delegate.
            _activity = null;
        }


        /// <summary>
        /// Virtual factory so a subclass can supply a different delegate.
        /// </summary>
        internal virtual IProgressDialogDelegate CreateDialog(ProgressDialogProperty dialogProperty)
        {
            return new ProgressDialogDelegate( dialogProperty);
        }


        internal void ShowDialog(CommonProgressDialog dialogKey, ProgressDialogProperty dialogProperty)
        {
            // Built before taking the lock, so construction does not hold up other callers.
            var progressDialog = CreateDialog( dialogProperty);
            lock (_progressKeyMap)
            {
                // Showing again under the same key first hides and disposes the old dialog, so Add
                // never meets a duplicate key; the nested lock in HideDialog is reentrant on the
                // same thread.
                if (_progressKeyMap.ContainsKey(dialogKey)) HideDialog(dialogKey);
                _progressKeyMap.Add(dialogKey, progressDialog);
                progressDialog.ShowDialog(_activity);
            }
        }


        internal void UpdateDialog(CommonProgressDialog dialogKey, ProgressDialogProperty dialogProperty)
        {
            lock (_progressKeyMap)
            {
                // Unknown keys are ignored, so an Update before Show or after Hide does nothing.
                if (_progressKeyMap.TryGetValue(dialogKey, out var dialog))
                {
                    if (dialog == null)
                    {
                        return;
                    }
                    dialog.UpdateDialog(dialogProperty.Message, dialogProperty.Progress);
                }
            }
        }


        internal void HideDialog(CommonProgressDialog dialogKey)
        {
            lock (_progressKeyMap)
            {
                if (_progressKeyMap.TryGetValue(dialogKey, out var dialog))
                {
                    dialog?.HideDialog();
                    dialog?.Dispose();

                    // The entry is removed even when its stored value is null.
                    _progressKeyMap.Remove(dialogKey);
                }
            }
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    lock (this._progressKeyMap)
                    {
                        // Keys are copied first because HideDialog removes entries, which would
                        // break enumeration of the live key collection.
                        foreach (var key in new List<CommonProgressDialog>(_progressKeyMap.Keys))
                        {
                            this.HideDialog(key);
                        }

                        _progressKeyMap.Clear();
                    }

                    // Map cleanup and unsubscribing happen only on explicit Dispose; the finalizer
                    // path just clears fields.
                    this.UnsubscribeMessagingCenter();
                }

                this._activity = null;
                this._disposed = true;
            }
        }

        internal void UnsubscribeMessagingCenter()
        {
            MessagingCenter.Unsubscribe<CommonProgressDialog, ProgressDialogMessage>(this, "ProgressDialogMessageKey");
        }

        ~ProgressDialogUtility_Android()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class ProgressDialogInfo : IDisposable
    {
        
        internal ProgressDialog Dialog = null;

        private bool _disposed = false;

        ~ProgressDialogInfo()
        {
            this.Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls, or the finalizer after Dispose, do nothing.
            if (_disposed) { return; }

            _disposed = true;

            // The native dialog is disposed on both paths, since the disposing flag is not checked
            // here.
            Dialog?.Dispose();
            Dialog = null;
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
