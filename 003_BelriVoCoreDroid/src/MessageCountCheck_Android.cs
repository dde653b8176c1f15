/*
 * Supplies the Android dialog for MessageCheckUtility's alert, using the stored context's fragment
 * manager. It returns false and shows nothing when that context is not an Activity.
 */
using Android.App;
using Android.Content;
using BelriVo.Core.Common.Utility;

namespace BelriVo.Core.Droid
{
    public class MessageCountCheck_Android : MessageCheckUtility
    {
        Context _context;

        public MessageCountCheck_Android(Context context)
        {
            _context = context;
        }

        protected override bool ShowAlertDialog(string message)
        {
            var fragmentManager = (_context as Activity)?.FragmentManager;
            return fragmentManager != null ? MessageCountAlertDialogFragment.ShowMessageDialog(fragmentManager, message) : false;
        }
    }
}
