/*
 * Formats a byte count with a 1024-based unit and truncates: 64 gives 64, 2047 gives 1K, and
 * int.MaxValue gives 1G.
 */
using BelriVo.Core.Data;
using BelriVo.Core.Error;
using BelriVo.Core.Resources;

namespace BelriVo.Core.Common.Behavior
{
    public static class SentMailInputCheckExtension
    {
        #region Variables
        static readonly string[] _unit = new string[] { "", "K", "M", "G" };
        #endregion

        public static string GetByteText(this ulong num)
        {
            return GetByteText(num, 0);
        }
        /// <summary>
        /// Divides by 1024 per step until the quotient would be zero or the G unit is reached, so
        /// values of 1024G and above stay in G.
        /// </summary>
        static string GetByteText(this ulong num, uint i)
        {
            var quotation = num / 1024;
            if (quotation == 0 || i + 1 == _unit.Length)
            {
                return num + _unit[i];
            }
            return GetByteText(quotation, i + 1);
        }
    }
}
