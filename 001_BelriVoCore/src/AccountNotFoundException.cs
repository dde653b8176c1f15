/*
 * Exception that AccountManager throws when a lookup or update finds no stored account.
 */
using System;

namespace BelriVo.Core
{
    public class AccountNotFoundException : Exception
    {
        public AccountNotFoundException() { }
    }
}
