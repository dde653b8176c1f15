/*
 * An Exception subclass that is internal to its assembly by default, with internal constructors
 * that pass an optional message and cause to the base class.
 */
using System;

namespace BelriVo.Core.Data
{
	class DatabaseManagerInvalidTransactionException : Exception
	{
		internal DatabaseManagerInvalidTransactionException()
		{
		}

		internal DatabaseManagerInvalidTransactionException(string message) : base(message)
		{
		}

		/// <summary>
		/// Keeps the causing exception as InnerException, so its own stack trace stays reachable.
		/// </summary>
		internal DatabaseManagerInvalidTransactionException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
