/*
 * Exception for a path that is too long; each constructor passes its arguments straight to
 * Exception.
 */
using System;

namespace BelriVo.Core.Common.Utility
{
    public class PathTooLongException : Exception
    {

        public PathTooLongException() : base()
        {

        }

        public PathTooLongException(string message) : base(message)
        {

        }

        public PathTooLongException(string message, Exception inner) : base(message, inner)
        {

        }

    }
}
