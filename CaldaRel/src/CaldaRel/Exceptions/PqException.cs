/*
 * Base exception for the library's other error types, with an optional message.
 */
using System;

namespace CaldaRel.Exceptions
{
    public class PqException : Exception
    {
        public PqException()
            : base()
        {

        }

        public PqException(String message) : base(message) { }
    }
}
