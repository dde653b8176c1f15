using System;
using SimState = BelriVo.Core.Common.Utility.SimState;

namespace DRARINIX.Debug.Utility
{
    public static class SimStateExtension
    {
        /// <summary>
        /// Convert the SimState type to the int type (uses a different value).
        /// </summary>
        /// <remarks>
        /// It does not use the int value of SimState because SimState is used by iOS App.
        /// </remarks>
        /// <param name="state">Value.</param>
        /// <returns>Value.</returns>
        public static int ToInt(this SimState state)
        {
            // These numbers are the Android codes, not the enum's own values; ToSimState must map
            // each one back to the same member.
            switch (state)
            {
                case SimState.Unknown:
                    return 1;
                case SimState.Absent:
                    return 2;
                case SimState.Locked:
                    return 3;
                case SimState.NetworkLocked:
                    return 4;
                case SimState.Ready:
                    return 5;
                case SimState.NotReady:
                    // NotReady takes 0 even though it is listed last, so the codes do not follow
                    // the enum order.
                    return 0;
                default:
                    // A member with no Android code throws rather than sending a made-up number.
                    throw new ArgumentOutOfRangeException(string.Format("Unknown SimState. state={0}", state));
            }
        }

        /// <summary>
        /// Convert the int type value (used by Android App) to the SimState type.
        /// </summary>
        /// <remarks>
        /// It does not use the int value of SimState because SimState is used by iOS App.
        /// </remarks>
        /// <param name="state">Value.</param>
        /// <returns>Value.</returns>
        public static SimState ToSimState(this int state)
        {
            // Each case here mirrors one in ToInt; adding a state means adding it to both
            // switches.
            switch (state)
            {
                case 1:
                    return SimState.Unknown;
                case 2:
                    return SimState.Absent;
                case 3:
                    return SimState.Locked;
                case 4:
                    return SimState.NetworkLocked;
                case 5:
                    return SimState.Ready;
                case 0:
                    return SimState.NotReady;
                default:
                    // Any code outside 0 to 5 throws, so callers must catch or check before
                    // converting.
                    throw new ArgumentOutOfRangeException(string.Format("Unknown SimState. state={0}", state));
            }
        }
    }
}
