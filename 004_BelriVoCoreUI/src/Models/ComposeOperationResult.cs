/*
 * Holds a success flag plus an error message text for reporting the outcome of an operation.
 */
namespace BelriVo.Core.UI.Models
{
    public class ComposeOperationResult
    {
        public bool IsOk { get; set; }
        public string ErrorMessage { get; set; }
    }
}
