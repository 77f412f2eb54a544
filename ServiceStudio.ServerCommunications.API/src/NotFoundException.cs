/*
 * Exception carrying only a message, with no members of its own.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public class NotFoundException : Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }
}
