
/*
 * Immutable outcome of one input check: an error code and display text. The text is empty by
 * default and is left empty for the OK results created here.
 */
namespace BelriVo.Core.Common.Behavior
{
    public class SentMailInputCheckResult : ISentMailInputCheckResult
    {
        public SentMailInputErrorCode ErrorCode { get; }
        public string ErrorText { get; }

        public SentMailInputCheckResult(SentMailInputErrorCode errorCode, string errorText = "")
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
        }
    }
}
