/*
 * Writes garbage-collector figures into a dictionary the caller supplies, using the indexer so the
 * same keys are overwritten when one dictionary is refilled.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace BelriVo.Core.UI.Debug.Utility
{
    public class CommonDebugSystemInfo : IDebugSystemInfo
    {
        public virtual void GetSystemInfo(IDictionary<string, string> outDict)
        {
            // GetTotalMemory(false) returns bytes without forcing a collection, and the integer
            // division truncates, so 1,536,000 bytes shows as "1500 KB".
            outDict["GC.TotalMemory"] = string.Format("{0} KB", GC.GetTotalMemory(false)/1024);
            outDict["GC.MaxGeneration"] = GC.MaxGeneration.ToString();
            outDict["Generation of this object"] = GC.GetGeneration(this).ToString();
        }
    }
}
