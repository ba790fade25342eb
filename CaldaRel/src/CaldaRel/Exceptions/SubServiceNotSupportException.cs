/*
 * Exception for an unsupported sub-service; it derives directly from PqException, not from
 * ServiceNotSupportException.
 */
using System;

namespace CaldaRel.Exceptions
{
    public class SubServiceNotSupportException : PqException
    {
        public SubServiceNotSupportException()
        {

        }
        public SubServiceNotSupportException(String message) : base(message) { }
    }
}
