/*
 * Exception that carries only a message and adds no further state.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
