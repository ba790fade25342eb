/*
 * Link-error exception derived from PqException; @message is simply the parameter named message.
 */
using System;

namespace CaldaRel.Exceptions
{
    public class PqLinkErrorException : PqException
    {
        public PqLinkErrorException(String message) : base(@message) { }
        public PqLinkErrorException()
            : base()
        {
        }
    }
}
