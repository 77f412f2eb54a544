/*
 * Exception that holds just a message, with no extra data.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public class ForbiddenException : Exception
    {
        public ForbiddenException(string message) : base(message)
        {
        }
    }
}
