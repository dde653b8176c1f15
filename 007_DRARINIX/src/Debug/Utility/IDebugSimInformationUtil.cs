/*
 * Reads and writes custom values for Line1Number, subscriber ID, SIM country ISO and SIM state.
 * The SIM state getter and setter use SimState?, so null can be stored and returned.
 */
using BelriVo.Core.Common.Utility;

namespace DRARINIX.Debug.Utility
{
    public interface IDebugSimInformationUtil
    {
        string GetCustomLine1Number();
        void SetCustomLine1Number(string line1Number);

        string GetCustomSubscriberId();
        void SetCustomSubscriberId(string subscriberId);

        string GetCustomSimCountryIso();
        void SetCustomSimCountryIso(string simCountryIso);

        SimState? GetCustomSimState();
        void SetCustomSimState(SimState? simState);
    }
}
