/*
 * Decides whether a RealmException needs conversion, and converts it with a message into
 * DatabaseException.
 */
using Realms.Exceptions;

namespace BelriVo.Core.Data.Models
{
    public interface IDatabaseExceptionConverter
    {
        bool NeedToConvertException(RealmException e);

        DatabaseException ConvertException(string message, RealmException e);
    }
}
