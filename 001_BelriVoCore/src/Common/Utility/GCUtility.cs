/*
 * Forces a full blocking collection that also compacts the large object heap once. The second
 * `Collect` reclaims objects whose finalizers ran after the first one.
 */
using System;
using System.Runtime;

namespace BelriVo.Core.Common.Utility
{
    public static class GCUtility
    {
        public static void ForceRunGC()
        {
            // Compact LOH
            // LOHの圧縮を行います。
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
    }
}
