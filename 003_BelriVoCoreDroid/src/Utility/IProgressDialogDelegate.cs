using System;
using Android.App;

namespace BelriVo.Core.Droid.Utility
{
    /// <summary>
    /// One progress dialog: shown on an activity, updated, hidden and released.
    /// </summary>
    internal interface IProgressDialogDelegate : IDisposable
    {
        void ShowDialog(Activity activity);

        void UpdateDialog(string message, int progress);

        void HideDialog();
    }
}
