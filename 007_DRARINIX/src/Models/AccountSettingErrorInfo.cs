/*
 * Holds an error message that only this assembly can set.
 */
namespace DRARINIX.Models
{
    public struct AccountSettingErrorInfo
    {
        public string Message 
                { get; internal set; }
    }
}
