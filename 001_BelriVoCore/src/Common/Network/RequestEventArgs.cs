using System;

namespace BelriVo.Core.Common.Network
{
    public class RequestStartEventArgs : EventArgs {}
    public class RequestEndEventArgs : EventArgs
    {
    }
}
