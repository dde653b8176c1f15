/*
 * Carries an account with an optional message; only this assembly sets its values.
 */
using BelriVo.Core;

namespace DRARINIX.Models
{
    public struct AccountSettingInfo
    {
        public IAccount Account { get; internal set; }

        public bool ShowMessage { get; internal set; }

        public string Message { get; internal set; }
    }
}
