using System.Runtime.InteropServices;

namespace DRARINIX.MImap.Droid
{
    /// <summary>
    /// The file table handed to the native engine with each session. The engine's media files go
    /// through the session's MImap, so the table carries no callbacks of its own.
    /// </summary>
    public class FileOperation
    {
        public TFileOperationCallbacks FileOperationCallbacks { get; } = new TFileOperationCallbacks();

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct TFileOperationCallbacks
        {
        }
    }
}
