/*
 * SIM card states numbered zero to seven; IDeviceInformationUtil waits for Ready, which is one.
 */
namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// SIMカードの状態を表します
    /// </summary>
    public enum SimState
    {
        Absent = 0,
        Ready = 1,
        NetworkLocked = 2,
        PinRequired = 3,
        PukRequired = 4,
        Unknown = 5,
        Locked = 6,
        NotReady = 7,
    }
}
