/*
 * Data-error exception derived from PqException, so a PqException catch also handles it.
 */
using System;

namespace CaldaRel.Exceptions
{
    public class DataErrorException : PqException
    {
        public DataErrorException()
        { }

        public DataErrorException(String message) : base(message) { }
    }
}
