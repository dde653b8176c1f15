/*
 * Wraps an Android Context, exposing it as a plain object along with its package name for the
 * side-menu code.
 */
using Android.App;
using Android.Content;

namespace DRARINIX.Common.Droid.SideMenu
{
    internal class SideMenuContextWrapper : ISideMenuContextWrapper
    {
        private readonly Context _context;

        public object Context
        {
            get
            {
                return _context;
            }
        }

        public string PackageName
        {
            get
            {
                return _context.PackageName;
            }
        }

        internal SideMenuContextWrapper(Context context)
        {
            _context = context;
        }
    }
}
