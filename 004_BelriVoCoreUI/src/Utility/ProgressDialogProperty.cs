/*
 * A settings bag for a progress dialog's text, cancel behaviour and progress bar, together with a
 * message type that pairs one of these bags with a CommonProgressDialog operation.
 */
using System;

namespace BelriVo.Core.UI.Utility
{
    public class ProgressDialogProperty
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool AllowCancel { get; set; }
        public bool AllowCancelOnTouchOutside { get; set; }
        public Action OnCanceled { get; set; }

        public bool ShowProgressBar { get; set; }
        public int ProgressMax { get; set; }
        public int Progress { get; set; }
        public string ProgressNumberFormat { get; set; }
        public bool HideProgressPercentFormat { get; set; }
    }

    public class ProgressDialogMessage
    {
        public CommonProgressDialog.Operation Operation { get; }
        public ProgressDialogProperty ProgressDialogProperty { get; }

        /// <summary>
        /// The property defaults to null, so an operation can be sent without dialog settings. Both
        /// values are read-only after construction.
        /// </summary>
        public ProgressDialogMessage(CommonProgressDialog.Operation operation, ProgressDialogProperty progressDialogProperty = null)
        {
            this.Operation = operation;
            this.ProgressDialogProperty = progressDialogProperty;
        }
    }
}
