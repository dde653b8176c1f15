/*
 * Error categories with explicit values 1 to 7, plus InvalidError at 100. No member is zero, so
 * default(ErrorType) matches no named value.
 */
namespace BelriVo.Core.Error
{
    /// <summary>
    /// エラータイプ
    /// </summary>
    public enum ErrorType
    {
        ProtocolError =1 ,
        MailAddressError=2,
        GeneralInputError=3,
        DataStoreError=4,
        SentMailInputError=5,
        OAuth2LoginError=6, // OAuth2認証
        FolderSettingsError=7,
        InvalidError = 100, // 有効でない
    }
}
