/*
 * Ok is 0 and Error 200001; no other values are named.
 */
namespace DRARINIX.Models
{
    public enum CopyLocalMessagesResultCode
    {
        Ok = 0,
        Error = 200001
    }
}
