// Stand-in for Realm (Realms.Exceptions): not the real library; the exceptions the project catches.
using System;

namespace Realms.Exceptions
{
    public class RealmException : Exception
    {
        public RealmException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>The database file could not be opened, read or written.</summary>
    public class RealmFileAccessErrorException : RealmException
    {
        public RealmFileAccessErrorException(string message, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A write was attempted outside a write transaction, or a second one was begun.</summary>
    public class RealmInvalidTransactionException : RealmException
    {
        public RealmInvalidTransactionException(string message) : base(message) { }
    }

    public class RealmOutOfMemoryException : RealmException
    {
        public RealmOutOfMemoryException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class RealmDuplicatePrimaryKeyValueException : RealmException
    {
        public RealmDuplicatePrimaryKeyValueException(string message) : base(message) { }
    }

    public class RealmClassLacksPrimaryKeyException : RealmException
    {
        public RealmClassLacksPrimaryKeyException(string message) : base(message) { }
    }
}
