/*
 * Exception for an unsupported service, derived from PqException, with an optional message.
 */
using System;

namespace CaldaRel.Exceptions
{
    public class ServiceNotSupportException : PqException
    {
        public ServiceNotSupportException()
        {}

        public ServiceNotSupportException(String message) : base(message) { }
    }
}
