/*
 * Allocates unmanaged memory with Marshal.AllocHGlobal and records each pointer with the stack
 * trace of its allocation. Free removes the record and then releases the memory. Pointers still
 * recorded when the wrapper is disposed are written to debug output as possible leaks. The shared
 * list is guarded by locking on the instance, so allocation and freeing can happen from several
 * threads. Dispose runs the leak report once, whether it is called directly or from the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelriVo.Core.Common.Utility
{
    public class MarshalWrapper : IDisposable
    {

        private const string Tag = "MarshalWrapper";

        internal IList<DebugInfoHolder> List { get; } = new List<DebugInfoHolder>();

        internal class DebugInfoHolder
        {
            /// <summary>
            /// Captured when the pointer is registered, so a leak report points at the allocating
            /// call and not at disposal.
            /// </summary>
            internal StackTrace Trace;
            internal IntPtr Ptr;
        }

        private void RegisterPointer(IntPtr ptr)
        {

            // A zero pointer is neither recorded nor looked up, so it never shows up in the leak
            // report.
            if (ptr == IntPtr.Zero)
            {
                return;
            }

            lock (this)
            {
                var item = new DebugInfoHolder
                {
                    Trace = new StackTrace(),
                    Ptr = ptr,
                };
                List.Add(item);
            }

        }

        private void FreePointer(IntPtr ptr)
        {

            if (ptr == IntPtr.Zero)
            {
                return;
            }

            lock (this)
            {
                // Matches on the pointer value and removes only the first record with that value.
                var item = List.FirstOrDefault(arg => arg.Ptr == ptr);
                if (item != null)
                {
                    List.Remove(item);
                }
                else
                {
                    // A pointer with no record is logged with the stack trace of the free call.
                    // Free still passes it to FreeHGlobal afterwards.
                    Logging.Logging.Error(Tag, "Free unhandled IntPtr\n" + new StackTrace(), null);
                }
            }

        }

        public IntPtr Alloc(int size)
        {
            var ptr = Marshal.AllocHGlobal(size);
            RegisterPointer(ptr);
            return ptr;
        }

        public void Free(IntPtr ptr)
        {
            FreePointer(ptr);
            Marshal.FreeHGlobal(ptr);
        }

        private bool _disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void CheckMemoryLeak()
        {
            lock (this)
            {
                foreach (var item in List)
                {
                    Debug.WriteLine("Potential memory leak detected!\n" + item.Trace);
                }
            }
        }

        private void Dispose(bool disposing)
        {

            if (_disposed)
            {
                return;
            }

            // Set before the report runs, so a second Dispose call, or the finalizer after an
            // explicit Dispose, returns early.
            _disposed = true;

            CheckMemoryLeak();

            lock (this)
            {
                foreach (var item in List)
                {
                }
            }

        }

        ~MarshalWrapper()
        {
            Dispose(false);
        }

    }
}
