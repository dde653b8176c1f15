/*
 * Supplies an encryption key as a raw byte array.
 */
namespace BelriVo.Core.Data.Models
{
    public interface IEncryptionKeyProvider
    {
        byte[] GetEncryptionKey();
    }
}
