/*
 * Reads a string column from a cursor, returning the given default instead of throwing when the
 * column or the read fails. A column that exists but holds null still yields null, not the
 * default.
 */
using Android.Database;

namespace BelriVo.Core.Droid.Utility
{
    public static class CursorExtension
    {
        public static string SafeGetString(this ICursor self, int columnIndex, string defaultValue = null)
        {
            try
            {
                return self.GetString(columnIndex);
            }
            catch
            { }
            return defaultValue;
        }

        /// <summary>
        /// A missing column name makes GetColumnIndexOrThrow throw, and the default is returned.
        /// </summary>
        public static string SafeGetString(this ICursor self, string columnName, string defaultValue = null)
        {
            try
            {
                var columnIndex = self.GetColumnIndexOrThrow(columnName);
                return self.GetString(columnIndex);
            }
            catch
            { }
            return defaultValue;
        }
    }
}
