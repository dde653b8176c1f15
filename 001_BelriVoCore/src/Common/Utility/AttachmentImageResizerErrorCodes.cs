namespace BelriVo.Core.Common.Utility
{
    /// <summary>
    /// Result of resizing attachment images. Negative means a general failure, zero means success,
    /// and positive values are non-fatal outcomes.
    /// </summary>
    public enum AttachmentImageResizerErrorCodes
    {
        /// <summary>
        /// confirm error.
        /// </summary>
        Generic = -1,

        /// <summary>
        /// Success code.
        /// </summary>
        NoError = 0,

        /// <summary>
        /// Not resized.
        /// </summary>
        NotResized = 1,

        /// <summary>
        /// Exceeded max size.
        /// </summary>
        ExceededMaxSize = 2,
        ResizeExecuted = NoError,
        ResizeNeedlessSizeAttachments = ExceededMaxSize,
        ResizeStopIfCannotResizeFile = NotResized,
    }
}
