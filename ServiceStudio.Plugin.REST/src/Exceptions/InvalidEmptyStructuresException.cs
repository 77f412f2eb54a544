/*
 * Exception type offering the three usual constructors (none, message, and message with inner
 * exception), each forwarding to Exception.
 */
using System;

namespace ServiceStudio.Plugin.REST.Exceptions
{
    public class InvalidEmptyStructuresException : Exception
    {
        public InvalidEmptyStructuresException()
        {
        }

        public InvalidEmptyStructuresException(string message) : base(message)
        {
        }

        public InvalidEmptyStructuresException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
