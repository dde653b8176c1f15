/*
 * Logs an unhandled exception and then passes it to each registered handler. The list is filled in
 * the constructor and holds only the SQLite handler.
 */
using Android.Database.Sqlite;
using AndroidX.Work;
using BelriVo.Core.Logging;
using BelriVo.Core.Utility;
using Java.Interop;
using System;
using System.Collections.Generic;

namespace DRARINIX.Common.Droid.Utility
{
    public class NativeExceptionHandler
    {
        private const string LogTag = "NativeExceptionHandler";
        private readonly IList<INativeExceptionHandler> _handlers = new List<INativeExceptionHandler>();

        public NativeExceptionHandler() 
        {
            _handlers.Add(new SQLiteExceptionHandler());
        }

        public void HandleException(UnhandledExceptionEventArgs e)
        {
            Logging.Error(LogTag, $"HandleException() {e.ExceptionObject}");
            foreach (var handler in _handlers)
            {
                // Handlers run in the order they were registered, and one that throws stops the
                // rest.
                handler.HandleException(e);
            }
        }
    }
}
