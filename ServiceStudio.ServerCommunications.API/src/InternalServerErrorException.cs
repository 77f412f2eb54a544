/*
 * Exception that holds just a message; it defines no other members.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public class InternalServerErrorException : Exception
    {
        public InternalServerErrorException(string message) : base(message)
        {
        }
    }
}
