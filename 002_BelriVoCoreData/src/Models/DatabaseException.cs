/*
 * Database failures exposed to callers, each keeping the original RealmException as the inner
 * exception; the internal base constructor keeps new kinds inside this assembly, and
 * out-of-storage failures can also wrap file access errors.
 */
using Realms.Exceptions;
using System;

namespace BelriVo.Core.Data.Models
{
    public abstract class DatabaseException : Exception
    {
        internal DatabaseException(string message, RealmException e) : base(message, e)
        {
        }
    }

    public class DatabaseOutOfMemoryException : DatabaseException
    {
        public DatabaseOutOfMemoryException(string message, RealmException e) : base(message, e)
        {
        }
    }

    public class DatabaseFullStorageException : DatabaseException
    {
        public DatabaseFullStorageException(string message, RealmException e) : base(message, e)
        {
        }

        public DatabaseFullStorageException(string message, RealmFileAccessErrorException e) : base(message, e)
        {
        }
    }
}
