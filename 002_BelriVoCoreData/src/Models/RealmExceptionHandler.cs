/*
 * Runs database calls and turns Realm exceptions into DatabaseException kinds. File access errors
 * always become DatabaseFullStorageException. Other Realm exceptions go to the first registered
 * converter that claims them, and anything unclaimed is rethrown unchanged. The only converter
 * registered here handles out-of-memory and disk-full failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Realms.Exceptions;

namespace BelriVo.Core.Data.Models
{
    internal static class RealmExceptionHandler
    {
        internal static T Do<T>(string message, Func<T> func)
        {
            try
            {
                return func();
            }
            catch (RealmFileAccessErrorException e)
            {
                // AccountRealmFactory relies on this wrapping to detect an unreadable account file
                // and start recovery.
                throw new DatabaseFullStorageException(message, e);
            }
            catch (RealmException e)
            {
                IDatabaseExceptionConverter converter = GetExceptionConverter(e);
                if (converter != null)
                {
                    throw converter.ConvertException(message, e);
                }
                throw;
            }
        }

        internal static void Do(string message, Action func)
        {
            // Wraps the action in a function that returns true, so both overloads share one
            // conversion path.
            Do<bool>(message, () =>
            {
                func();
                return true;
            });
        }

        private static IDatabaseExceptionConverter GetExceptionConverter(RealmException e)
        {
            return Converters.FirstOrDefault(converter => converter.NeedToConvertException(e));
        }

        /// <summary>
        /// Order matters: the first converter whose NeedToConvertException returns true wins.
        /// </summary>
        private static readonly IList<IDatabaseExceptionConverter> Converters = new List<IDatabaseExceptionConverter> {
            new DatabaseOutOfMemoryExceptionConverter(),
        };
    }

    internal class DatabaseOutOfMemoryExceptionConverter : IDatabaseExceptionConverter
    {
        public bool NeedToConvertException(RealmException e)
        {
            // Matches the out-of-memory exception type or either message prefix; a null message
            // counts as no match.
            return e is RealmOutOfMemoryException || IsOutOfMemoryMessage(e) || IsNoSpaceLeftOnDeviceMessage(e);
        }

        public DatabaseException ConvertException(string message, RealmException e)
        {
            // A no-space message becomes DatabaseFullStorageException, and every other match
            // becomes DatabaseOutOfMemoryException.
            if (IsNoSpaceLeftOnDeviceMessage(e))
            {
                return new DatabaseFullStorageException(message, e);
            }
            return new DatabaseOutOfMemoryException(message, e);
        }

        private bool IsOutOfMemoryMessage(RealmException e)
        {
            return e.Message?.StartsWith("mmap() failed: Out of memory", StringComparison.OrdinalIgnoreCase) ?? false;
        }

        private bool IsNoSpaceLeftOnDeviceMessage(RealmException e)
        {
            return e.Message?.StartsWith("write(): failed: No space left on device", StringComparison.OrdinalIgnoreCase) ?? false;
        }
    }
}
