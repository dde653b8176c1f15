using System;

namespace DRARINIX.Common.Droid.Utility
{
    public interface INativeExceptionHandler
    {
        void HandleException(UnhandledExceptionEventArgs e);
    }
}
